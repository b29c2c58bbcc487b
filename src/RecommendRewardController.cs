/*
 * Shows a scene that offers the player a reward. Awake spawns the selected girl and her model and
 * sets the face from her love level. Start resets the play count since the last reward, saves,
 * shows the recommendation message and sets the background. OnYes and OnNo each record a
 * "RecommendReward" analytics event carrying the choice, then load the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class RecommendRewardController : MonoBehaviour
{
    private GameCommon _gameCommon = null;
    /// <summary>
    /// Looked up by object name once and then cached. If the object is missing, the GetComponent
    /// call throws.
    /// </summary>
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

    [SerializeField] GirlsDefine _girlsDefine;
    [SerializeField] private Transform _girlStandPos;
    [SerializeField] private BgController _bgController;

    private GirlModelController _girlModelController;
    private GirlBaseController _girlController;

    /// <summary>
    /// Runs in Awake, so _girlController already exists when Start uses its message controller. The
    /// model prefab is instantiated without a parent, unlike the girl placed at the stand position.
    /// </summary>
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
        // The count is reset and saved as soon as the offer is shown, before the player answers,
        // so choosing No also starts a fresh count.
        gameCommon.playerData.ResetPlayCountAfterLastReward();
        gameCommon.playerData.Save();

        _girlController.messageController.Enable(true);
        string msg = _girlController.msgGen.MakeRecommendRewardMessage();
        _girlController.messageController.SetMessage(msg);
        _bgController.Set(gameCommon.GetBgIndex());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnYes()
    {
        string eventName = "RecommendReward";
        Dictionary<string, object> eventValue = new Dictionary<string, object>();
        // The two handlers differ only in this flag and in the scene they load.
        eventValue.Add("IsPushYes", true);
        Analytics.CustomEvent(eventName, eventValue);
        SceneManager.LoadScene("RewardNumber");
    }

    public void OnNo()
    {
        string eventName = "RecommendReward";
        Dictionary<string, object> eventValue = new Dictionary<string, object>();
        eventValue.Add("IsPushYes", false);
        Analytics.CustomEvent(eventName, eventValue);
        SceneManager.LoadScene("GameTitle");
    }
}
