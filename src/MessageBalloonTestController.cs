using UnityEngine;

public class MessageBalloonTestController : MonoBehaviour {
  /// <summary>
  /// Assign in the Inspector; if left null, Start throws a NullReferenceException.
  /// </summary>
  [SerializeField]
  private MessageBalloonController _messageBalloon = null;

	// Use this for initialization
	void Start () {
    _messageBalloon.SetMessage("禁則処理が行われるのか、テストしてみたいと思います。");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
