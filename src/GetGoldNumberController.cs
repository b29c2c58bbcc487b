/*
 * Shows the gold prime number result for the companion picked on the title screen, then returns to
 * the title. Awake builds the companion card and model from the index stored in GameCommon. Start
 * draws the number, saves it and prepares a message that stays hidden. Update watches the animator
 * so the message and buttons appear once the ButtonAppear state is reached. OnOK may clear love
 * points, then loads the title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class GetGoldNumberController : MonoBehaviour {
    [SerializeField] Animator _animator;
    [SerializeField] TextMeshProUGUI _number;
    [SerializeField] BgController _bgController;
    [SerializeField] Transform _girlStandPos;
    [SerializeField] GirlsDefine _girlsDefine;
    GirlModelController _girlModelController;
    GirlBaseController _girlController;
    [SerializeField] SocialButtonsController _socialButtonsController;
    [SerializeField] GameObject _socialButtons;
    [SerializeField] GameObject _okButton;
    [SerializeField] AudioClip _audioJingleGold;
    int _animState;

    GameCommon _gameCommon;
    AudioSource _audioSource;

    GameCommon gameCommon {
        get {
            if (_gameCommon == null) {
                GameObject go = GameObject.Find("GameCommon");
                _gameCommon = go.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    AudioSource audioSource {
        get {
            if (_audioSource == null) {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// Runs before Start, so _girlController already exists when Start writes the message.
    /// </summary>
    void Awake() {
        GirlsDefine.GirlData data = _girlsDefine.Find( gameCommon.GetGirlIndex() );
        Transform prefab = data._prefab;
        Transform modelPrefab = data._prefabGirlModel;
        var girl = Instantiate(prefab, _girlStandPos);
        _girlController = girl.GetComponent<GirlBaseController>();

        var model = Instantiate(modelPrefab);
        _girlModelController = model.GetComponent<GirlModelController>();
        int lv = gameCommon.playerData.GetLoveLevel( gameCommon.GetGirlIndex() );
        _girlModelController.SetLoveLvFace( lv );
    }

    void Start() {
        _bgController.Set( gameCommon.GetBgIndex() );

        List<int> lastGamePrimeNumbers = gameCommon.playerData.GetLastGamePrimeNumbers();
        int val = -1;
        // A number from the last game's list is preferred; DrawLots picks one only when that list
        // is empty. Any value of 0 or below is treated as a miss.
        if ( lastGamePrimeNumbers.Count > 0) {
            val = lastGamePrimeNumbers[Random.Range(0, lastGamePrimeNumbers.Count)];
        } else {
            val = gameCommon.primeNumbers.DrawLots( gameCommon.playerData, false );
        }
        string valString = string.Empty;
        if ( val > 0 ) {
            // Only a positive result is registered and saved; a miss shows "????" and saves
            // nothing.
            gameCommon.playerData.RegistGold( val );
            gameCommon.playerData.Save();
            valString = val.ToString();
        } else {
            valString = "????";
        }

        _number.text = valString;

        // コメント
        if ( val > 0 ) {
            string comments = _girlController.msgGen.MakeGoldPrimeNumberMessage(valString);
            _girlController.messageController.SetMessage(comments);
            // The message is filled in now but kept hidden until the animator reaches
            // ButtonAppear.
            _girlController.messageController.Enable(false);
            audioSource.clip = _audioJingleGold;
            audioSource.Play();
        } else {
            string comments = _girlController.msgGen.MakeGoldPrimeNumberNGMessage();
            _girlController.messageController.SetMessage(comments);
            _girlController.messageController.Enable(false);
        }


        _animState = 0;
        // Receives the raw value, so a miss passes 0 or below.
        _socialButtonsController.SetLotteryNumber( val );
        _socialButtons.SetActive(false);
        _okButton.SetActive( false );
    }

    void Update() {
        if ( _animator == null ) {
            return;
        }

        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        // _animState steps from 0 to 1 at ButtonAppear and from 1 to 2 at Continue. At 2 no case
        // matches, so each step fires only once.
        switch ( _animState ) {
            case 0:
                if (stateInfo.IsName("ButtonAppear")) {
                    _girlController.messageController.Enable(true);
                    _socialButtons.SetActive(true);
                    _okButton.SetActive(true);
                    _animState++;
                }
                break;
            case 1:
                if (stateInfo.IsName("Continue")) {
                    _animState++;
                }
                break;
        }
    }

    public void OnOK() {
        if ( gameCommon.playerData.GetLoveLevel( gameCommon.GetGirlIndex() ) <= 0 ) {
            // Lv0 -> Lv0 のガイドメッセージを出した場合、次に素数を当てたら Lv1 への結果画面に行くのじゃが、
            // ガイドメッセージのために 1 ゲームし終えたカウントになってしまう。
            // そのため、カウントを削除する。
            gameCommon.playerData.ClearLovePoint( gameCommon.GetGirlIndex() );
        }

        SceneManager.LoadScene("GameTitle");
    }
}
