using UnityEngine;

/// <summary>
/// Shows one of its background objects.
/// </summary>
public class BgController : MonoBehaviour {
	[SerializeField]
	private GameObject[] _bgs;

	public int Count {
		get { return _bgs.Length; }
	}

	public void Set (int index)
	{
		for (int i = 0; i < _bgs.Length; i++) {
			_bgs [i].SetActive (i == index);
		}
	}
}
