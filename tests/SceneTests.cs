/*
 * Plays the game's scenes end to end through Play, asserting on the scene name, the screen dump,
 * the captured log and the saved file. Most tests call Begin for a fresh data folder, prepare
 * PlayerData directly, then type clicks, taps, keys and waits. Timed waits follow the scenes'
 * animations, so a shorter wait can leave a balloon or button not yet shown. Random messages are
 * checked against every text they may take.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityHost;
using Xunit;
using static Play;

/// <summary>The jobs of the game, played through the scenes that player/ builds.</summary>
public class SceneTests
{
    [Fact]
    public void StartupInitialisesAdsAndOpensTheTitle()
    {
        Begin();
        Assert.Equal("GameTitle", Engine.Scene);
        // The captured error stream holds the ads initialisation logged at startup.
        Assert.Contains("MobileAds.Initialize", Log.ToString());
        Assert.Contains("GameCommon", Engine.Dump());
    }

    [Fact]
    public void TitleScrollsBetweenTheUnlockedGirls()
    {
        Begin();
        Data.AddFindCharacter();
        string title = Load("GameTitle");
        // The unlocked second girl is placed one screen to the right at x=1200; only the right
        // button shows on the first girl.
        Assert.Contains("Girl02(Clone) x=1200", title);
        Assert.Contains("RightButton", title);
        Assert.DoesNotContain("LeftButton", title);
        // The half-second wait lets the scroll finish, leaving the root at -1200 with only the
        // left button.
        title = Do("click OnRight", "wait 0.5");
        Assert.Contains("GirlRoot x=-1200", title);
        Assert.DoesNotContain("RightButton", title);
        Assert.Contains("LeftButton", title);
        title = Do("click OnLeft", "wait 0.5");
        // The line ends right after the name, with no x= part, which is what the root shows once
        // it has scrolled back.
        Assert.Contains("GirlRoot\n", title);
        Assert.DoesNotContain("LeftButton", title);
    }

    [Fact]
    public void EscapeOpensTheExitDialog()
    {
        Begin();
        Assert.DoesNotContain("ExitDialog", Engine.Dump());
        Assert.Contains("ExitDialog", Do("key Escape"));
        Assert.DoesNotContain("ExitDialog", Do("click OnExitCancel"));
        Do("click OnExit");
        // Confirming the dialog asks the host to quit rather than ending the process.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ResetStartsTheProgressAfresh()
    {
        Begin();
        Data.RegistGold(7);
        Data.AddFindCharacter();
        // Gold 7 and the second girl are saved first, so the reset has to clear both memory and
        // file.
        Data.Save();
        Load("GameTitle");
        Do("click OnRight", "wait 0.5");
        string title = Do("click OnResetSaveData");
        Assert.Contains("GirlRoot\n", title); // back at the first girl, the only one left
        Assert.DoesNotContain("LeftButton", title);
        Assert.Empty(Data.GetPrimeNumberList());
        // A PlayerData read fresh from the save file shows the reset reached the disk.
        Assert.Empty(new PlayerData(Path.Combine(DataPath, "save.bytes")).GetPrimeNumberList());
    }

    [Fact]
    public void GameStartCountsThePlayAndGoesToTheFirstEvent()
    {
        Begin();
        Do("click OnArcade", "click OnGameStart");
        Assert.Contains("Analytics.CustomEvent GameStart {GirlIndex: 0}", Log.ToString());
        // The first play gives girl 0 one play and 2 love points, and it counts toward the next
        // reward.
        Assert.Equal((1, 2), (Data.GetPlayCount(0), Data.GetLovePoint(0)));
        Assert.Equal(1, Data.GetPlayCountAfterLastReward());
        Assert.Equal("EventScene", Engine.Scene);
    }

    [Fact]
    public void GameStartWithoutEventGoesToGameMain()
    {
        Begin();
        // A play counted beforehand takes the start past the first event.
        Data.AddPlayCount(0);
        Do("click OnArcade", "click OnGameStart");
        Assert.Equal("GameMain", Engine.Scene);
    }

    [Fact]
    public void TenPlaysAndThreeSilversUnlockTheSecondGirl()
    {
        Begin();
        // Ten plays and three silver primes unlock girl 1 on the next start, which selects her and
        // counts her play.
        for (int i = 0; i < 10; i++) Data.AddPlayCount(0);
        foreach (int p in new[] { 2, 3, 5 }) Data.RegistSilver(p);
        Do("click OnArcade", "click OnGameStart");
        Assert.Equal(2, Data.GetFindCharacterNum());
        Assert.Equal(1, Common.GetGirlIndex());
        Assert.Equal(1, Data.GetPlayCount(1));
        Assert.Contains("Girl02(Clone)", Engine.Dump()); // her introduction
    }

    [Fact]
    public void FirstPlayShowsHerIntroduction()
    {
        Begin();
        string scene = Do("click OnArcade", "click OnGameStart");
        Assert.Contains("FaceFront [girl1_face_smile]", scene);
        // The body is shown with a two-digit alpha while it fades in.
        Assert.Matches("Body alpha=0\\.\\d\\d", scene);
        scene = Do("wait 1");
        Assert.Contains("はじめまして！", scene);
        // The line stays three more seconds later, so the message waits for a tap rather than a
        // timer.
        Assert.Contains("はじめまして！", Do("wait 3"));   // waits for a tap
        scene = Do("tap");
        Assert.DoesNotContain("MessageBalloon(Clone)", scene);
        Assert.Contains("素数が好きな女の子に出会った。", scene);
        Assert.Contains("一緒に素数を見つけようね！", Do("tap"));
        Do("tap");
        // After the last tap the event waits on a timer before changing scene.
        Assert.Equal("EventScene", Engine.Scene);   // the timed wait
        Do("wait 1.1");
        Assert.Equal("GameMain", Engine.Scene);
    }

    /// <summary>
    /// Sets the number that the result scene reports, then loads that scene.
    /// </summary>
    private static string Result(int number)
    {
        Common.SetQuestionNumber(number);
        return Load("GameResult");
    }

    [Fact]
    public void ResultShowsTheFormulaThenHerCommentThenOffersAReward()
    {
        Begin();
        Data.AddPlayCount(0);
        Result(12);
        string scene = Do("tap");
        Assert.Contains("Formula \"12=2×2×3\"", scene);
        Assert.Matches("Comment \"(こうやって|かけ算)", scene);
        // After 3.1 and 0.3 seconds the formula balloon is gone and her message balloon is up.
        scene = Do("wait 3.1", "wait 0.3");
        Assert.DoesNotContain("FormulaBalloon(Clone)", scene);
        Assert.Contains("MessageBalloon(Clone)", scene);
        Do("tap");
        Assert.Equal("RecommendReward", Engine.Scene); // first play
    }

    [Fact]
    public void ResultGoesBackToTheTitleAndClearsLevelZeroPoints()
    {
        Begin();
        Data.AddPlayCount(0);
        Data.AddPlayCount(0);
        Data.AddFindCharacter();
        // Two plays leave girl 0 at 4 points; five plays of girl 1 cost her 5, ending at -1, which
        // is level 0.
        for (int i = 0; i < 5; i++) Data.AddPlayCount(1); // girl 0 loses 5 points: level 0
        Common.SetGirlIndex(0);
        // With the reward counter reset the result offers no reward and returns to the title.
        Data.ResetPlayCountAfterLastReward();
        Result(4);
        Do("wait 1.1", "wait 3.1", "wait 0.3", "wait 5.1");
        Assert.Equal("GameTitle", Engine.Scene);
        Assert.Equal(0, Data.GetLovePoint(0));
    }

    [Fact]
    public void RecommendRewardAsksAndLogsTheAnswer()
    {
        Begin();
        // The message is drawn at random, so either opening is accepted.
        Assert.Matches("MessageBalloon\\(Clone\\)\n *Text \"(広告|銀の素数)", Load("RecommendReward"));
        Do("click OnNo");
        Assert.Equal("GameTitle", Engine.Scene);
        Load("RecommendReward");
        Do("click OnYes");
        Assert.Equal("RewardNumber", Engine.Scene);
        Assert.Contains("Analytics.CustomEvent RecommendReward {IsPushYes: False}", Log.ToString());
        // Both answers are logged, each with its choice.
        Assert.Contains("Analytics.CustomEvent RecommendReward {IsPushYes: True}", Log.ToString());
    }

    [Fact]
    public void FinishedAdGivesASilverPrime()
    {
        Begin();
        // Begin leaves ADS_RESULT unset, which this test treats as a finished ad; the reward is
        // the first prime, 2.
        string scene = Load("RewardNumber");
        Assert.Contains("Number \"2\"", scene);
        Assert.True(Data.IsSilver(2));
        // The silver is written to the save file as soon as it is given.
        Assert.True(new PlayerData(Path.Combine(DataPath, "save.bytes")).IsSilver(2));
        Assert.Contains("AudioSource.Play: jingle_silver", Log.ToString());
        // The OK button and her message appear only after the two-second wait.
        Assert.DoesNotContain("OKButton", scene);
        scene = Do("wait 2");
        Assert.Matches("MessageBalloon\\(Clone\\)\n *Text \"[^\"]*2", scene);
        Assert.Contains("OKButton", scene);
        Do("click OnOK");
        Assert.Equal("GameTitle", Engine.Scene);
    }

    [Fact]
    public void SkippedAdGivesNothing()
    {
        // A skipped ad shows "????" with a message from the fail lists, and every placeholder must
        // be filled.
        Begin(adsResult: "Skipped");
        string scene = Do("click OnRewardNumber", "wait 2");
        Assert.Contains("Number \"????\"", scene);
        Assert.Matches("Text \"(大好きな|とっておきの|今回は)", scene);
        Assert.DoesNotContain("%", scene);
        Assert.Empty(Data.GetPrimeNumberList());
    }

    [Fact]
    public void GoldNumberComesFromTheLastGame()
    {
        Begin();
        // 7 is a last-game prime, so it becomes the gold number and is saved at once.
        Data.RegistPrimeNumber(7);
        string scene = Do("click OnGoldNumber", "wait 2");
        Assert.Contains("Number \"7\"", scene);
        Assert.Matches("MessageBalloon\\(Clone\\)\n *Text \"[^\"]*7", scene);
        Assert.True(new PlayerData(Path.Combine(DataPath, "save.bytes")).IsGold(7));
        Do("click OnOK");
        Assert.Equal("GameTitle", Engine.Scene);
    }

    [Fact]
    public void NoGoldNumberLeftShowsTheNoGoldMessage()
    {
        Begin();
        // Making every prime below 1,000,000 gold leaves nothing to offer.
        for (int n = 2; n < 1000000; n++)
            if (Common.primeNumbers.IsPrimeNumber(n)) Data.RegistGold(n);
        string scene = Do("click OnGoldNumber", "wait 2");
        Assert.Contains("Number \"????\"", scene);
        Assert.Matches("Text \"(金にできる|次のゲームで)", scene);
        Assert.DoesNotContain("%", scene);
    }

    [Fact]
    public void NumberListShowsEveryPrimeWithATrophy()
    {
        Begin();
        Data.RegistQuestion(3);
        Data.RegistQuestion(5);
        Data.RegistQuestion(5);
        Data.RegistPrimeNumber(5);
        Data.RegistGold(11);
        string list = Do("click OnNumberList");
        // 5 was asked twice and found once, giving Found 2, Correct 1 and 50.0%; the dump lines
        // and their indentation must match exactly.
        Assert.Contains("ListItem(Clone) alpha=0.40\n    Bronze [trophy_bronze]\n    Number \"5\"\n    Found \"2\"\n    Correct \"1\"\n    Ratio \"50.0%\"", list);
        // Gold 11 was never asked, so its counts are zero and the ratio reads 0.00%.
        Assert.Contains("    Gold [trophy_gold]\n    Number \"11\"\n    Found \"0\"\n    Correct \"0\"\n    Ratio \"0.00%\"", list);
        // 3 was asked but holds no trophy, so it has no row.
        Assert.DoesNotContain("Number \"3\"", list);
        Do("click OnBack");
        Assert.Equal("GameTitle", Engine.Scene);
    }

    [Fact]
    public void ShareWritesTheScreenshotAndHandsItOn()
    {
        Begin();
        Do("click OnRewardNumber", "wait 2", "click OnClick 0");
        string png = Path.Combine(DataPath, "pngss.png");
        // The saved file must begin with the PNG signature bytes.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        // The share text and the screenshot path are handed to the chooser, as the log shows.
        Assert.Contains($"SocialWorker.CreateChooser \"銀の素数 2 をもらった！ #素数ガール\" {png}", Log.ToString());
        Assert.Contains("SocialButtons", Engine.Dump());
        Do("click OnOK", "click OnGoldNumber", "wait 2", "click OnClick 1");
        Assert.Contains("金の素数 ", Log.ToString());
    }

    [Fact]
    public void ProgressComesBackAtTheNextStart()
    {
        Begin();
        // The data folder is kept so the second start reads the save written by the first run.
        string path = DataPath;
        Do("click OnArcade", "click OnGameStart");
        Load("RewardNumber");
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
        // Done by hand, as Play.Begin would otherwise make a new data folder.
        R3.DontDestroyObject.dontDestroyObjects.Clear();
        Assert.True(Program.Begin("Startup"));
        Assert.Equal(1, Data.GetPlayCount(0));
        Assert.True(Data.IsSilver(2));
            }

    [Fact]
    public void GirlTestSceneChangesTheFace()
    {
        Begin("Girl01Test");
        // Two presses from the start give Lv:2.
        string scene = Do("click OnLoveLvUp", "click OnLoveLvUp");
        Assert.Contains("LoveLv \"Lv:2\"", scene);
        Assert.Contains("FaceFront [girl1_face_smile]", scene);
        // Three presses down from Lv:2 give Lv:5, so the level wraps around.
        Assert.Contains("LoveLv \"Lv:5\"", Do("click OnLoveLvDown", "click OnLoveLvDown", "click OnLoveLvDown"));
        Assert.Contains("FaceFront [girl1_face_shy]", Do("click OnFaceDown"));
        Assert.Contains("FaceFront [girl1_face_smile]", Do("click OnFaceUp", "click OnFaceUp"));
        Assert.Contains("Eye [girl1_eye_smile]", Do("click OnEyeUp"));
        Assert.Contains("Eye [girl1_eye_normal]", Do("click OnEyeDown"));
        Assert.Contains("Head [girl1_head_normal]", Do("click OnHeadUp", "click OnHeadUp"));
        Assert.True(Blinks());
    }

    /// <summary>
    /// Steps up to 100 frames and reports whether a blink sprite showed in any of them.
    /// </summary>
    private static bool Blinks()
    {
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            if (Engine.Dump().Contains("_eye_blink]")) return true;
        }
        return false;
    }

    [Fact]
    public void OtherTestScenesRun()
    {
        // Several scenes start in turn within one test, each through its own Begin.
        Begin("GirlSample");
        Assert.Contains("Eye [girl1_eye_normal]", Engine.Dump());
        Assert.True(Blinks());
        Begin("MessageBalloonTest");
        // The dump writes line breaks as literal \n, showing where the balloon wrapped the text.
        Assert.Contains("Text \"禁則処理が行われるのか、\\nテストしてみたいと思いま\\nす。\"", Engine.Dump());
        // The ad result is passed so the reward test scene takes its skipped path.
        Begin("RewardTest", "Skipped");
        Assert.Contains("RewardTestController: OnAdsSkipped", Log.ToString());
    }
}
