using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small one-line message shown with a plain Unity UI Text.
/// </summary>
public class MiniMessageController : MonoBehaviour {
	[SerializeField]
	private Text	_textMessage;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/**
	 * 表示管理
	 */
	public void Enable (bool flg)
	{
		gameObject.SetActive(flg);
	}

	/**
	 * メッセージ設定
	 */
	public void SetMessage (string msg)
	{
		// Replaces the whole text on each call and keeps no history.
		_textMessage.text = msg;
	}
}
