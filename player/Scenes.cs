// The scenes the Unity editor would hold, built in code and registered by name; every
// [SerializeField] field that a controller reads is wired here.
using System.Collections.Generic;
using R3;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityHost;
using static Assets;

/// <summary>
/// Each builder runs inside Engine.Load, builds its roots with the Assets helpers and wires
/// controller fields by name. Button labels only show in the dump, because clicks reach controllers
/// through Engine.Click by method name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Engine.Register overwrites an existing name, so Register can run again without
        // duplicates, as it does on each call to Program.Begin.
        Engine.Register("Startup", Startup);
        Engine.Register("GameTitle", GameTitle);
        Engine.Register("EventScene", EventScene);
        Engine.Register("GameMain", GameMain);
        Engine.Register("GameResult", GameResult);
        Engine.Register("RecommendReward", RecommendReward);
        Engine.Register("RewardNumber", RewardNumber);
        Engine.Register("GetGoldNumber", GetGoldNumber);
        Engine.Register("PrimeNumberList", PrimeNumberList);
        Engine.Register("Girl01Test", Girl01Test);
        Engine.Register("GirlSample", GirlSample);
        Engine.Register("MessageBalloonTest", MessageBalloonTest);
        Engine.Register("RewardTest", RewardTest);
    }

    private static PlayMakerFSM Fsm(GameObject go, params string[] states)
    {
        PlayMakerFSM fsm = Add<PlayMakerFSM>(go);
        // Replaces the states list with the given names in order, nulls included.
        fsm.states = new List<string>(states);
        return fsm;
    }

    /// <summary>
    /// Makes a new empty root on each call; every scene that needs one passes it to its controller
    /// as _girlStandPos.
    /// </summary>
    private static Transform Stand() => Go("GirlStandPos").transform;

    private static void Startup()
    {
        GameObject startup = Go("Startup");
        Add<StartupController>(startup);
        Fsm(startup, "OnInitAdMob", "OnLoadScene");

        GameObject common = Go("GameCommon");
        // GameMainController finds this object through GameObject.Find("GameCommon"), so the name
        // must stay. OnAdded gets an empty UnityEvent.
        Add<GameCommon>(common);
        Add<DontDestroyObject>(common).OnAdded = new UnityEvent();
    }

    private static void GameTitle()
    {
        GirlsDefine girls = Girls();
        GameObject title = Go("GameTitle");
        Label("Title", null, "素数ガール");
        BgController bg = Background();
        GameObject girlRoot = Go("GirlRoot", null, true);
        GameObject exit = Go("ExitDialog");
        Label("Text", exit.transform, "ゲームを終了しますか？");
        Add<GameTitleController>(title, "_bgController", bg, "_girlRoot", (RectTransform)girlRoot.transform, "_girlsDefine", girls,
            "_rightButton", Label("RightButton", null, ">").gameObject, "_leftButton", Label("LeftButton", null, "<").gameObject,
            "_exitDialog", exit, "_audioStart", Clip("se_start"), "_audioSelect", Clip("se_select"));
        Add<AudioSource>(title);
        // Two null entries put OnLoadScene at index 2 of the states list.
        Fsm(title, null, null, "OnLoadScene");
    }

    private static void EventScene()
    {
        GirlsDefine girls = Girls();
        GameObject scene = Go("EventScene");
        EventManager manager = Add<EventManager>(scene);
        BgController bg = Background();
        Transform stand = Stand();
        GameObject window = Go("MessageWindow");
        MessageWindowController messageWindow = Add<MessageWindowController>(window, "_textMessage", Label("Text", window.transform));
        Add<EventSceneController>(scene, "_bgController", bg, "_girlsDefine", girls, "_girlStandPos", stand,
            "_messageWindow", messageWindow, "_eventManager", manager);
        // The window is deactivated after wiring, so Engine.Added skips it at load and its
        // controller is neither awoken nor updated until it is shown.
        window.SetActive(false);
    }

    private static void GameMain()
    {
        GirlsDefine girls = Girls();
        GameObject main = Go("GameMain");
        BgController bg = Background();
        Transform stand = Stand();
        GameObject max = Go("MaxPrimeNumber");
        MaxPrimeNumberController maxPrime = Add<MaxPrimeNumberController>(max, "_textMaxPrimeNumber", Tmp("Value", max.transform));
        Label("PrimeButton", null, "素数");
        Label("NotPrimeButton", null, "素数じゃない");
        // The commands click OnPrime and click OnNotPrime reach this controller's public methods;
        // the two labels only show the buttons.
        Add<GameMainController>(main, "_girlsDefine", girls, "_girlStandPos", stand, "_bgController", bg, "_maxPrimeNumber", maxPrime);
    }

    private static void GameResult()
    {
        GirlsDefine girls = Girls();
        GameObject result = Go("GameResult");
        BgController bg = Background();
        Transform stand = Stand();
        GameObject comment = Go("CommentBalloon");
        Add<GameResultController>(result, "_girlsDefine", girls, "_girlStandPos", stand, "_bg", bg,
            "_commentBalloon", comment, "_textComment", Label("Text", comment.transform));
        Fsm(result, "OnResultWait", "OnFormula", "OnFormulaWait", "OnAnswer", "OnResultEnd");
    }

    private static void RecommendReward()
    {
        GirlsDefine girls = Girls();
        GameObject scene = Go("RecommendReward");
        BgController bg = Background();
        Transform stand = Stand();
        Label("YesButton", null, "はい");
        Label("NoButton", null, "いいえ");
        Add<RecommendRewardController>(scene, "_girlsDefine", girls, "_girlStandPos", stand, "_bgController", bg);
    }

    /// <summary>The parts the two prize screens share; the animator's object starts active or not.</summary>
    private static object[] PrizeParts(bool contentsActive, out GameObject contents)
    {
        // Builds the parts both prize scenes share and returns them as name, value pairs ready for
        // Add<T>, whose params array takes the array as it is. Girls() runs while the array is
        // built, after the other parts.
        BgController bg = Background();
        Transform stand = Stand();
        Camera camera = Add<Camera>(Go("MainCamera"));
        contents = Go("Contents");
        Animator animator = Add<Animator>(contents);
        animator.states.AddRange(new[] { ("Appear", 1f), ("ButtonAppear", 1f), ("Continue", 0f) });
        TextMeshProUGUI number = Tmp("Number", contents.transform);
        // Contents is deactivated only after its children are built; RewardNumber passes false and
        // GetGoldNumber passes true.
        contents.SetActive(contentsActive);
        GameObject ok = Label("OKButton", null, "OK").gameObject;
        GameObject social = Go("SocialButtons");
        Label("Share", social.transform, "シェア");
        SocialButtonsController share = Add<SocialButtonsController>(social, "_mainCamera", camera, "_okButton", ok);
        return new object[] { "_girlsDefine", Girls(), "_girlStandPos", stand, "_bgController", bg, "_animator", animator,
            "_number", number, "_socialButtonsController", share, "_socialButtons", social, "_okButton", ok };
    }

    private static void RewardNumber()
    {
        GameObject scene = Go("RewardNumber");
        RewardAdsController ads = Add<RewardAdsController>(Go("RewardAds"));
        // Contents comes back through out so it can also be set as _contentes. That field name
        // must match the controller's field exactly, or Engine.Set throws.
        object[] parts = PrizeParts(false, out GameObject contents);
        Add<AudioSource>(scene);
        RewardNumberController controller = Add<RewardNumberController>(scene, parts);
        // These fields are set after Add because Add takes only the one params array; each Set
        // still throws on a missing field.
        Engine.Set(controller, "_rewardAdsController", ads);
        Engine.Set(controller, "_contentes", contents);
        Engine.Set(controller, "_audioJingleSilver", Clip("jingle_silver"));
    }

    private static void GetGoldNumber()
    {
        GameObject scene = Go("GetGoldNumber");
        object[] parts = PrizeParts(true, out _);
        Add<AudioSource>(scene);
        GetGoldNumberController controller = Add<GetGoldNumberController>(scene, parts);
        Engine.Set(controller, "_audioJingleGold", Clip("jingle_gold"));
    }

    private static GameObject ListItem()
    {
        GameObject item = Go("ListItem");
        // The item's own Image is its _bg; the three trophies and four texts are its children.
        Add<ListItemController>(item,
            "_bg", Add<UnityEngine.UI.Image>(item),
            "_goldTrophy", Picture("Gold", item.transform, "trophy_gold").gameObject,
            "_silverTrophy", Picture("Silver", item.transform, "trophy_silver").gameObject,
            "_bronzeTrophy", Picture("Bronze", item.transform, "trophy_bronze").gameObject,
            "_primeNumberText", Tmp("Number", item.transform),
            "_findNumberText", Tmp("Found", item.transform),
            "_correctNumberText", Tmp("Correct", item.transform),
            "_correctRatioText", Tmp("Ratio", item.transform));
        // Taken out of the scene, so this template itself is neither updated nor dumped.
        return Engine.MakePrefab(item);
    }

    private static void PrimeNumberList()
    {
        GameObject scene = Go("PrimeNumberList");
        Transform contents = Go("Contents").transform;
        Label("BackButton", null, "もどる");
        Add<PrimeNumberListController>(scene, "_listContents", contents, "_listItemPrefab", ListItem());
    }

    private static void Girl01Test()
    {
        // Instantiates the model prefab of girl index 0 and hands its GirlModelController to the
        // test controller; the LoveLv label is a separate root.
        Transform model = Object.Instantiate(Girls().Find(0)._prefabGirlModel);
        Add<Girl01TestController>(Go("Girl01Test"), "_girlController", model.GetComponent<GirlModelController>(),
            "_textLoveLv", Label("LoveLv"));
    }

    private static void GirlSample()
    {
        GameObject sample = Go("GirlSample");
        // Puts girl 1's textures and image parts straight onto the sample object, so
        // GirlSampleController needs every field ModelParts sets.
        ModelParts(sample, Add<GirlSampleController>(sample), 1);
    }

    private static void MessageBalloonTest()
    {
        // Unlike the balloons Girls builds, this one stays in the scene, so its controller runs
        // and shows in the dump.
        MessageBalloonController balloon = MessageBalloon().GetComponent<MessageBalloonController>();
        Add<MessageBalloonTestController>(Go("MessageBalloonTest"), "_messageBalloon", balloon);
    }

    private static void RewardTest()
    {
        // The RewardAds object is its own root; the test controller gets only its controller.
        RewardAdsController ads = Add<RewardAdsController>(Go("RewardAds"));
        Add<RewardTestController>(Go("RewardTest"), "_rewardAdsController", ads);
    }
}
