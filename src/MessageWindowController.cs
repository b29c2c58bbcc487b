using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Narration window of the event scene.
/// </summary>
public class MessageWindowController : MonoBehaviour {
	[SerializeField]
	private Text	_textMessage;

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
		_textMessage.text = msg;
	}
}
