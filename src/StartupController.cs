/*
 * Startup hooks tied to a PlayMaker FSM on the same object. OnInitAdMob initializes the Mobile Ads
 * SDK and sends GOTO_NEXT to that FSM, and OnLoadScene opens the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class StartupController : MonoBehaviour
{
    private PlayMakerFSM _fsm = null;
    private PlayMakerFSM fsm
    {
        get
        {
            if (_fsm == null)
            {
                _fsm = GetComponent<PlayMakerFSM>();
            }
            return _fsm;
        }
    }

    public void OnInitAdMob()
    {
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        fsm.SendEvent("GOTO_NEXT");
    }

    public void OnLoadScene()
    {
        SceneManager.LoadScene("GameTitle");
    }
}
