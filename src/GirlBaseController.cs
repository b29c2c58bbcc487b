/*
 * Drives one girl's on-screen image and her speech UI. Each balloon controller is created on first
 * use, by instantiating its prefab under its anchor, and is then cached. So the first access to a
 * property builds the object and later accesses reuse it. The message generator is built the same
 * lazy way from GameCommon's prime numbers and the word list. SetAlpha fades the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GirlBaseController : MonoBehaviour {
	[SerializeField]
	private RawImage _image;

	[SerializeField]
	private Transform _prefabQuestion;
	[SerializeField]
	private Transform _prefabMiniMessage;
	[SerializeField]
	private Transform _prefabFormula;
	[SerializeField]
	private Transform _prefabMessage;

	[SerializeField]
	private Transform _questionAnchor;
	[SerializeField]
	private Transform _miniMessageAnchor;
	[SerializeField]
	private Transform _messageAnchor;
	[SerializeField]
	private Transform _formulaAnchor;

	[SerializeField]
	private WordList _wordList;

	private GameCommon _gameCommon = null;
	private MessageGenerator _messageGenerator = null;
	private QuestionController _questionController = null;
	private MiniMessageController _miniMessageController = null;
	private FormulaBalloonController _formulaController = null;
	private MessageBalloonController _messageController = null;

	private GameCommon gameCommon
	{
		get
		{
			// Finds the object named "GameCommon" once and caches its component; the lookup reruns
			// only if the cached reference reads as null, as after that object is destroyed.
			if (_gameCommon == null) {
				GameObject obj = GameObject.Find ("GameCommon");
				_gameCommon = obj.GetComponent<GameCommon> ();
			}
			return _gameCommon;
		}
	}

	public MessageGenerator msgGen
	{
		get{
			if (_messageGenerator == null) {
				_messageGenerator = new MessageGenerator (gameCommon.primeNumbers, _wordList);
			}
			return _messageGenerator;
		}
	}

	public QuestionController questionController
	{
		get{
			if (_questionController == null) {
				var trans = Instantiate (_prefabQuestion, _questionAnchor);
				_questionController = trans.GetComponent<QuestionController> ();
			}
			return _questionController;
		}
	}
	public MiniMessageController miniMessageController
	{
		get{
			if (_miniMessageController == null) {
				var trans = Instantiate (_prefabMiniMessage, _miniMessageAnchor);
				_miniMessageController = trans.GetComponent<MiniMessageController> ();
			}
			return _miniMessageController;
		}
	}
	public FormulaBalloonController formulaController
	{
		get{
			if (_formulaController == null) {
				var trans = Instantiate (_prefabFormula, _formulaAnchor);
				_formulaController = trans.GetComponent<FormulaBalloonController> ();
			}
			return _formulaController;
		}
	}
	public MessageBalloonController messageController
	{
		get{
			if (_messageController == null) {
				var trans = Instantiate (_prefabMessage, _messageAnchor);
				_messageController = trans.GetComponent<MessageBalloonController> ();
			}
			return _messageController;
		}
	}
	// Use this for initialization
	protected void Start () {
	
	}
	
	// Update is called once per frame
	protected void Update () {
	
	}

	public void SetAlpha(float a)
	{
		// Color is a struct, so the copy is edited and assigned back; only alpha changes and RGB
		// stays.
		Color c = _image.color;
		c.a = a;
		_image.color = c;
	}
}
