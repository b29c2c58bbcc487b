using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Balloon with the missed number's formula and a comment on it.
/// </summary>
public class FormulaBalloonController : MonoBehaviour {
	[SerializeField]
	private Text	_textFormula;
	[SerializeField]
	private Text	_textComment;

	/**
	 * 表示管理
	 */
	public void Enable (bool flg)
	{
		gameObject.SetActive(flg);
	}

	/**
	 * 数式設定
	 */
	public void SetFormula (string formula)
	{
		_textFormula.text = formula;
	}

	/**
	 * コメント設定
	 */
	public void SetComment (string comment)
	{
		_textComment.text = comment;
	}
}
