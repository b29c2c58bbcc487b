/*
 * Drives the title screen: it lays out one card per unlocked companion in a horizontal strip,
 * slides the strip with the left and right buttons, and hands the chosen index to the shared
 * GameCommon object before leaving. Start reads the saved index and unlock count to place the
 * strip and set the buttons. OnRight and OnLeft change _charId and start a tween whose OnMove and
 * OnMoveEnd callbacks move _girlRoot relative to _girlsBasePosition. OnGameStart may unlock a
 * second companion, records play counts and advances the PlayMaker FSM, while the other handlers
 * store _charId and load a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameTitleController : MonoBehaviour {
    [SerializeField] BgController _bgController;
    [SerializeField] RectTransform _girlRoot;
    [SerializeField] GirlsDefine _girlsDefine;
    [SerializeField] GameObject _rightButton;
    [SerializeField] GameObject _leftButton;
    [SerializeField] GameObject _exitDialog;
    [SerializeField] AudioClip _audioStart;
    [SerializeField] AudioClip _audioSelect;
    List<RectTransform> _girls = new List<RectTransform>();
    /// <summary>
    /// Resting x of _girlRoot. OnMove adds the tween offset to it and OnMoveEnd commits a whole
    /// 1200 step, so between slides it stays a multiple of 1200.
    /// </summary>
    int _girlsBasePosition;

    int _charId;
    GameCommon _gameCommon;
    AudioSource _audioSource;
    PlayMakerFSM _fsm;

    GameCommon gameCommon {
        get {
            // Looked up by name once and cached. A scene without an object named GameCommon leaves
            // go null, and the GetComponent call throws.
            if ( _gameCommon == null ) {
                GameObject go = GameObject.Find("GameCommon");
                _gameCommon = go.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    AudioSource audioSource {
        get {
            if ( _audioSource == null ) {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    PlayMakerFSM fsm {
        get {
            if (_fsm == null) {
                _fsm = GetComponent<PlayMakerFSM>();
            }
            return _fsm;
        }
    }

    void Start() {
        // Makes sure at least one companion is unlocked, so the loop below builds at least one
        // card and index 0 is valid.
        if (gameCommon.playerData.GetFindCharacterNum() == 0) {
            gameCommon.playerData.AddFindCharacter();
        }

        _girls.Clear();
        _girlsBasePosition = 0;
        _leftButton.SetActive(false);
        // Card i sits at x = 1200 * i inside _girlRoot. The model prefab is created without a
        // parent, at the scene root.
        for ( int i = 0; i < gameCommon.playerData.GetFindCharacterNum(); i++ ) {
            GirlsDefine.GirlData data = _girlsDefine.Find( i );
            Transform prefab = data._prefab;
            Transform modelPrefab = data._prefabGirlModel;
            _girls.Add((RectTransform)Instantiate(prefab, _girlRoot).transform);
            Instantiate( modelPrefab );

            Vector2 pos = _girls[i].anchoredPosition;
            pos.x = 1200 * i;
            _girls[i].anchoredPosition = pos;
        }

        // 座標指定
        Vector2 basePos = _girlRoot.anchoredPosition;
        // Shifting the root by -1200 per index brings the saved companion to x 0. For example,
        // index 2 gives a root x of -2400, so card 2, placed at 2400, lands at 0.
        basePos.x = gameCommon.GetGirlIndex() * (-1200);
        _girlRoot.anchoredPosition = basePos;
        _girlsBasePosition = (int)basePos.x;

        _charId = gameCommon.GetGirlIndex();
        // Right is hidden on the last card and left on the first; with a single card both are
        // hidden.
        if (_charId == _girls.Count - 1) {
            _rightButton.SetActive(false);
        } else {
            _rightButton.SetActive(true);
        }
        if ( _charId <= 0) {
            _leftButton.SetActive(false);
        } else {
            _leftButton.SetActive(true);
        }

        _exitDialog.SetActive( false );
    }


	void Update() {
        // Escape opens the exit dialog only in the Windows standalone player, and only while the
        // dialog is closed.
        if (_exitDialog.activeSelf == false &&
            Application.platform == RuntimePlatform.WindowsPlayer &&
            Input.GetKeyDown(KeyCode.Escape)) {
            _exitDialog.SetActive(true);
        }
    }

    // ========================================================================


    public void OnArcade() {
        // Advances the FSM without storing _charId, unlike OnGameStart.
        fsm.SendEvent("GOTO_NEXT");
    }

    public void OnGameStart() {
        audioSource.clip = _audioStart;
        audioSource.Play();

        // やってくる彼女決定（推しを探し彼女を解放する）
        // もし今回プレイしていて、まだ未開放の彼女がいたら、ラッキー男発生
        if ( gameCommon.playerData.GetFindCharacterNum() == 1 &&
            gameCommon.playerData.GetPlayCount(0) >= 10 && gameCommon.playerData.GetSilverCount() >= 3) {
            // Reached with only one companion found, at least 10 plays of index 0 and at least 3
            // silver results. The second companion is unlocked and this session is forced onto it,
            // whatever card is on screen.
            gameCommon.playerData.AddFindCharacter();
            _charId = 1;
        }
        // Stored before the play counts are updated, so the next scene and the analytics event see
        // the same index.
        gameCommon.SetGirlIndex(_charId);


        const string EVENT_NAME = "GameStart";
        var dic = new Dictionary<string, object>();
        dic.Add("GirlIndex", _charId);
        Analytics.CustomEvent( EVENT_NAME, dic );


        // AddPlayCount returns the hours since her last play, kept as the play time span.
        int hours = gameCommon.playerData.AddPlayCount( _charId );
        gameCommon.playerData.AddPlayCountAfterLastReward();

        gameCommon.SetPlayTimeSpan(hours);

        fsm.SendEvent("GOTO_NEXT");
    }

    public void OnLoadScene() {
        EventBase item = gameCommon.FindEvent();
        if ( item == null ) {
            // Random.Range with ints excludes the max, so the index runs from 0 to Count-1. A
            // background is chosen only when no event is pending.
            int randomBgIndex = Random.Range(0, _bgController.Count);
            gameCommon.SetBgIndex(randomBgIndex);
            SceneManager.LoadScene("GameMain");
        } else {
            SceneManager.LoadScene("EventScene");
        }
    }

    public void OnNumberList() {
        gameCommon.SetGirlIndex(_charId);
        SceneManager.LoadScene("PrimeNumberList");
    }

    public void OnRight() {
        audioSource.clip = _audioSelect;
        audioSource.Play();

        _charId++;
        // There is no bound check here: _charId stays inside _girls only because the right button
        // is hidden on the last card.
        if (_charId == _girls.Count - 1) {
            _rightButton.SetActive(false);
        } else {
            _rightButton.SetActive(true);
        }
        if (_charId <= 0) {
            _leftButton.SetActive(false);
        } else {
            _leftButton.SetActive(true);
        }

        // The tween feeds values from 0 to -1200 to OnMove over 0.3 s, then OnMoveEnd(-1) commits
        // the step. For example, from a base of -1200, a value of -600 puts the root at -1800, and
        // the end sets the base to -2400.
        iTween.ValueTo(
           this.gameObject,
           iTween.Hash(
               "from", 0,
               "to", -1200,
               "time", 0.3f,
               "delay", 0.0f,
               "onUpdate", "OnMove",
               "onComplete", "OnMoveEnd",
               "oncompleteparams", -1
           )
       );
    }

    public void OnLeft() {
        audioSource.clip = _audioSelect;
        audioSource.Play();

        _charId--;
        if (_charId <= 0) {
            _leftButton.SetActive(false);
        }

        // Moving left always leaves a card to the right, so the right button is shown without a
        // check.
        _rightButton.SetActive(true);

        iTween.ValueTo(
           this.gameObject,
           iTween.Hash(
               "from", 0,
               "to", 1200,
               "time", 0.3f,
               "delay", 0.0f,
               "onUpdate", "OnMove",
               "onComplete", "OnMoveEnd",
               "oncompleteparams", 1
           )
       );
    }

    void OnMove( int x ) {
        Vector2 pos = _girlRoot.anchoredPosition;
        // Offsets from the resting base rather than the current position, so each tween frame sets
        // an absolute spot instead of accumulating.
        pos.x = _girlsBasePosition + x;
        _girlRoot.anchoredPosition = pos;
    }

    void OnMoveEnd(int sign) {
        _girlsBasePosition += sign * 1200;
    }

    /// <summary>
    /// The view goes back to the first companion, the only one unlocked now, and both buttons hide;
    /// the companions already created in the scene stay until it reloads.
    /// </summary>
    public void OnResetSaveData() {
        gameCommon.playerData.Reset();
        gameCommon.playerData.Save();

        _charId = 0;
        _girlsBasePosition = 0;
        // With the base reset to 0, this puts card 0 back at x 0.
        OnMove(0);
        _rightButton.SetActive(false);
        _leftButton.SetActive(false);
    }

    public void OnRewardNumber() {
        // Each scene switch stores _charId first, so the loaded scene reads the shown companion
        // from GameCommon.
        gameCommon.SetGirlIndex( _charId );
        SceneManager.LoadScene("RewardNumber");
    }

    public void OnGoldNumber() {
        gameCommon.SetGirlIndex(_charId);
        SceneManager.LoadScene("GetGoldNumber");
    }


    public void OnExit() {
        Application.Quit();
    }

    public void OnExitCancel() {
        _exitDialog.SetActive(false);
    }
}
