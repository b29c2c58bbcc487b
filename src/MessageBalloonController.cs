using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speech balloon that uses HyphenationJpn for line breaking.
/// </summary>
public class MessageBalloonController : MonoBehaviour {
	[SerializeField]
	private HyphenationJpn	_textMessage;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/**
	 * 表示管理
	 */
	public void Enable (bool e)
	{
		gameObject.SetActive(e);
	}

	/**
	 * メッセージ設定
	 */
	public void SetMessage (string msg)
	{
		// Passes the message into HyphenationJpn, which lays it out for display.
		_textMessage.GetText(msg);
	}
}
