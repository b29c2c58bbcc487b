/*
 * Balloon that shows either a text message or a numeric question. Both setters hide every trophy.
 * SetTrophy then reveals trophies by answer time, each also gated by the player data for the
 * stored question number.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionController : MonoBehaviour {
	private GameCommon _gameCommon = null;

	[SerializeField]
	private GameObject	_trophyGold;
	[SerializeField]
	private GameObject	_trophySilver;
	[SerializeField]
	private GameObject	_trophyBronze;
	[SerializeField]
	private Text		_textMessage;

	private GameCommon gameCommon
	{
		get
		{
			if (_gameCommon == null) {
				GameObject obj = GameObject.Find ("GameCommon");
				_gameCommon = obj.GetComponent<GameCommon> ();
			}
			return _gameCommon;
		}
	}

	private int _value;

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
	 * フキダシ設定（メッセージ）
	 */
	public void SetMessage(string msg)
	{
		// A text message uses size 50 and a question number uses 100.
		_textMessage.fontSize = 50;
		_textMessage.text = msg;

		_trophyGold.SetActive (false);
		_trophySilver.SetActive (false);
		_trophyBronze.SetActive (false);
	}

	/**
	 * フキダシ設定（問題」
	 */
	public void SetQuestion(int val)
	{
		_textMessage.fontSize = 100;
		_textMessage.text = string.Format("{0}", val);
		// Kept so SetTrophy can ask the player data about this number.
		_value = val;

		_trophyGold.SetActive (false);
		_trophySilver.SetActive (false);
		_trophyBronze.SetActive (false);
	}

	/**
	 * トロフィー表示
	 */
	public void SetTrophy(float time)
	{
		// 金
		if (time <= 3.5f) {
			// Thresholds stack: a time of 1.0 checks all three trophies, 2.0 checks gold and
			// silver, 3.0 only gold, and anything above 3.5 none, so those trophies stay hidden
			// from the last setter.
			_trophyGold.SetActive (gameCommon.playerData.IsGold(_value));
		}
		// 銀
		if (time <= 2.5f) {
			_trophySilver.SetActive (gameCommon.playerData.IsSilver(_value));
		}
		// 銅
		if (time <= 1.5f) {
			_trophyBronze.SetActive (gameCommon.playerData.IsBronze(_value));
		}
	}
}
