/*
 * Sets up the event scene from the event that GameCommon reports. With no event, it stores and
 * shows a random background and loads GameMain straight away. Otherwise it applies the event's
 * background, records its girl index and spawns the girl and her model. It then hands the event to
 * EventManager, whose completion callback loads GameMain. The message window goes into the shared
 * context first, since commands use it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class EventSceneController : MonoBehaviour {

	[SerializeField]
	private BgController		_bgController;
	[SerializeField]
	private GirlsDefine			_girlsDefine;
	[SerializeField]
	private Transform			_girlStandPos;
	[SerializeField]
	private MessageWindowController	_messageWindow;

	[SerializeField]
	private EventManager		_eventManager;

	private EventBase _activeEvent;

	private GameCommon _gameCommon = null;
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

	// Use this for initialization
	void Start () {
		_eventManager.context.messageWindowController = _messageWindow;

		_activeEvent = gameCommon.FindEvent ();
		if (_activeEvent == null) {
			// Random.Range with ints excludes the upper bound, so a Count of 4 gives 0 to 3.
			int bgIndex = Random.Range (0, _bgController.Count);
			gameCommon.SetBgIndex(bgIndex);
			_bgController.Set (bgIndex);

			_messageWindow.Enable (false);

			//イベント終了
			SceneManager.LoadScene("GameMain");
			return;
		}

		// A negative bgIndex leaves the background open, so one is picked at random as above.
		if (_activeEvent.bgIndex >= 0) {
			gameCommon.SetBgIndex(_activeEvent.bgIndex);
			_bgController.Set (_activeEvent.bgIndex);
		} else {
			int bgIndex = Random.Range (0, _bgController.Count);
			gameCommon.SetBgIndex(bgIndex);
			_bgController.Set (bgIndex);
		}

		gameCommon.SetGirlIndex (_activeEvent.girlIndex);
		//娘生成
		GirlsDefine.GirlData girlData = _girlsDefine.Find (_activeEvent.girlIndex);
		Transform		prefab = girlData._prefab;
		Transform		prefabModel = girlData._prefabGirlModel;

		Transform girlObj = Instantiate (prefab, _girlStandPos);
		_eventManager.context.girlController = girlObj.GetComponent<GirlBaseController> ();
		// Hidden until a show command fades it in from alpha 0.
		_eventManager.context.girlController.gameObject.SetActive (false);

		Transform girlModel = Instantiate (prefabModel);
		_eventManager.context.girlModelController = girlModel.GetComponent<GirlModelController> ();

		_eventManager.OnCompleted = delegate {
			//イベント終了
			SceneManager.LoadScene("GameMain");
		};
		
		_eventManager.Exec (_activeEvent);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
