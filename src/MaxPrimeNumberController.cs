using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows the player's largest prime.
/// </summary>
public class MaxPrimeNumberController : MonoBehaviour {
	[SerializeField]
	private TextMeshProUGUI _textMaxPrimeNumber;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/**
	 * 値設定
	 */
	public void Set (int value)
	{
		// Formats the value with the current culture's default integer format, with no grouping
		// separators.
		_textMaxPrimeNumber.text = string.Format("{0}", value);
	}
}
