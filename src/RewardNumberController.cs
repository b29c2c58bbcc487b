/*
 * Runs the reward scene, in which watching an ad draws a lottery prime. Awake spawns the girl and
 * her model. Start registers OnAdsCompleted and OnAdsSkipped as callbacks on the ad controller and
 * hides the social and OK buttons. Update watches the animator and reveals those buttons once the
 * ButtonAppear state is reached. A completed ad draws a number, stores a drawn number as silver
 * and shows it, while a skipped ad shows "????". OnOK returns to the title scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class RewardNumberController : MonoBehaviour
{
    [SerializeField] private RewardAdsController _rewardAdsController;
    [SerializeField] private SocialButtonsController _socialButtonsController;
    [SerializeField] private GameObject _contentes;
    [SerializeField] private Animator _animator;
    [SerializeField] private TextMeshProUGUI _number;
    [SerializeField] private BgController _bgController;
    [SerializeField] private Transform _girlStandPos;
    [SerializeField] GirlsDefine _girlsDefine;
    [SerializeField] private GameObject _socialButtons;
    [SerializeField] private GameObject _okButton;
    private GirlModelController _girlModelController;
    private GirlBaseController _girlController;

    /// <summary>
    /// Step of the reveal sequence polled in Update: 0 waits for ButtonAppear, 1 waits for
    /// Continue, and 2 or more does nothing further.
    /// </summary>
    private int _animState;

    [SerializeField] private AudioClip _audioJingleSilver;
    private AudioSource _audioSource = null;

    private GameCommon _gameCommon = null;
    private GameCommon gameCommon
    {
        get
        {
            if (_gameCommon == null)
            {
                GameObject go = GameObject.Find("GameCommon");
                _gameCommon = go.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    /// <summary>
    /// The AudioSource on this object, fetched on first use and then cached.
    /// </summary>
    private AudioSource audioSource
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// Set to 0 in Start and passed to the social buttons, then replaced by the drawn value when an
    /// ad completes.
    /// </summary>
    private int _lotteryNumber = -1;

    private void Awake()
    {
        GirlsDefine.GirlData girlData = _girlsDefine.Find(gameCommon.GetGirlIndex());
        Transform prefabGirl = girlData._prefab;
        Transform prefabGirlModel = girlData._prefabGirlModel;

        Transform girlInstance = Instantiate(prefabGirl, _girlStandPos);
        _girlController = girlInstance.GetComponent<GirlBaseController>();
        Transform girlModelInstance = Instantiate(prefabGirlModel);
        _girlModelController = girlModelInstance.GetComponent<GirlModelController>();
        int loveLevel = gameCommon.playerData.GetLoveLevel(gameCommon.GetGirlIndex());
        _girlModelController.SetLoveLvFace(loveLevel);
    }

    // Use this for initialization
    void Start()
    {
        _animState = 0;
        if (_rewardAdsController != null)
        {
            // Plain assignment replaces any callbacks the ad controller already holds, so only
            // this scene's handlers are called.
            _rewardAdsController.OnCompleted = OnAdsCompleted;
            _rewardAdsController.OnSkipped = OnAdsSkipped;
        }

        _bgController.Set(gameCommon.GetBgIndex());

        _lotteryNumber = 0;
        _socialButtonsController.SetLotteryNumber(0);
        _socialButtons.SetActive(false);
        _okButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (_animator == null)
        {
            return;
        }

        // Only animator layer 0 is checked, once per frame. Each case advances at most one step,
        // so Continue is only looked for after ButtonAppear has been seen.
        AnimatorStateInfo animationState = _animator.GetCurrentAnimatorStateInfo(0);
        switch (_animState)
        {
            case 0:
                if (animationState.IsName("ButtonAppear"))
                {
                    _girlController.messageController.Enable(true);
                    _socialButtons.SetActive(true);
                    _okButton.SetActive(true);
                    _animState++;
                }
                break;
            case 1:
                if (animationState.IsName("Continue"))
                {
                    _animState++;
                }
                break;
            default:
                break;
        }
    }

    private void OnAdsCompleted()
    {
        Debug.Log("RewardNumberController: OnAdsCompleted");
        _lotteryNumber = gameCommon.primeNumbers.DrawLots(gameCommon.playerData, true);       // 宝くじの抽選
        _socialButtonsController.SetLotteryNumber(_lotteryNumber);
        string number;
        // A negative result is treated as no number: nothing is registered or saved and "????" is
        // shown. The social buttons still receive the negative value.
        if (_lotteryNumber >= 0)
        {
            number = _lotteryNumber.ToString();
            gameCommon.playerData.RegistSilver(_lotteryNumber);
            gameCommon.playerData.Save();

            audioSource.clip = _audioJingleSilver;
            audioSource.Play();
        }
        else
        {
            number = "????";
        }
        if (_number != null)
        {
            _number.text = number;
        }

        string msg = _girlController.msgGen.MakeLotteryNumberMessage(number);
        _girlController.messageController.SetMessage(msg);
        _girlController.messageController.Enable(false);
        if (_contentes != null)
        {
            _contentes.SetActive(true);
        }
    }

    private void OnAdsSkipped()
    {
        Debug.Log("RewardNumberController: OnAdsSkipped");
        if (_number != null)
        {
            _number.text = "????";
        }
        string msg = _girlController.msgGen.MakeRewardNgMessage();
        _girlController.messageController.SetMessage(msg);
        _girlController.messageController.Enable(false);
        if (_contentes != null)
        {
            _contentes.SetActive(true);
        }
    }

    public void OnOK()
    {
        // When the girl's love level is zero or below, her love points are cleared before
        // returning to the title scene.
        if (gameCommon.playerData.GetLoveLevel(gameCommon.GetGirlIndex()) <= 0)
        {
            gameCommon.playerData.ClearLovePoint(gameCommon.GetGirlIndex());
        }
        SceneManager.LoadScene("GameTitle");
    }
}
