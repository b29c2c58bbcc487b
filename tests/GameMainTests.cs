/*
 * Plays the main game scene through typed commands and checks what it leaves in the player data.
 * Question reads the asked number out of the screen dump, and Answer clicks the button that
 * matches or contradicts its primality. One test plays from the title until a wrong answer ends
 * the game in the result scene; the other checks that five right answers raise the stage. Both
 * start from Play.Begin, so each has its own data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityHost;
using Xunit;
using static Play;

public class GameMainTests
{
    /// <summary>
    /// Finds the QuestionBalloon(Clone) line, lazily skips the indented lines below it and takes
    /// the digits of the first Text line among them.
    /// </summary>
    private static int Question() => int.Parse(Regex.Match(Engine.Dump(), "QuestionBalloon\\(Clone\\)\n(?: .*\n)*? *Text \"(\\d+)\"").Groups[1].Value);

    /// <summary>Answers the number shown, rightly or not; returns it.</summary>
    private static int Answer(bool right)
    {
        int number = Question();
        bool prime = Common.primeNumbers.IsPrimeNumber(number);
        // For right the button matching the number's primality is clicked, otherwise the other
        // one.
        Do(prime == right ? "click OnPrime" : "click OnNotPrime");
        return number;
    }

    [Fact]
    public void AGameEndsInTheResultWithTheMissedNumber()
    {
        Begin();
        // With a play already counted, the game start skips the first event and goes straight to
        // GameMain.
        Data.AddPlayCount(0);
        string scene = Do("click OnArcade", "click OnGameStart");
        Assert.Equal("GameMain", Engine.Scene);
        Assert.Contains("Value \"2\"", scene);
        Do("tap");
        var primes = new List<int>();
        int answered = 0;
        // Answers correctly until a prime is asked; the 1.1-second wait lets the next question
        // appear after the short message balloon.
        while (primes.Count == 0)
        {
            int number = Answer(true);
            answered++;
            if (Common.primeNumbers.IsPrimeNumber(number)) primes.Add(number);
            Assert.Contains("MiniMessageBalloon(Clone)", Engine.Dump());
            Do("wait 1.1");
        }
        // The shown value is expected to be the larger of 2 and the first prime found.
        Assert.Contains($"Value \"{System.Math.Max(2, primes[0])}\"", Engine.Dump());
        int missed = Answer(false);
        Assert.Equal("GameResult", Engine.Scene);
        Assert.Equal(missed, Common.GetQuestionNumber());
        Assert.Equal(answered, Common.GetSuccessCount());
        var saved = new PlayerData(Path.Combine(DataPath, "save.bytes"));
        // The missed question is counted as asked but not as correct, so the counts are answered +
        // 1 and answered.
        Assert.Equal((answered + 1, answered), (PlayerDataTests.Love(saved, 0).questionCount, PlayerDataTests.Love(saved, 0).correctCount));
        Assert.True(saved.IsBronze(primes[0]));
        Assert.Equal(missed == primes[0] ? 2 : 1, saved.GetQuestionCount(primes[0]));   // the missed number may be the same prime
        Assert.Equal(primes, Data.GetLastGamePrimeNumbers());
    }

    [Fact]
    public void FiveRightAnswersMoveTheStageUp()
    {
        Begin();
        Common.SetGirlIndex(0);
        Load("GameMain");
        // Clicks before the first question is shown must not count as answers.
        Do("click OnPrime", "click OnNotPrime");   // no question yet
        Assert.Equal(0, Common.GetSuccessCount());
        Do("wait 2.1");
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(0, Common.GetStage());
            Answer(true);
            Assert.Equal(0, Common.GetStage());
            // A second click on an already answered question adds nothing to the success count.
            Do("click OnPrime");   // counts once
            Assert.Equal(i + 1, Common.GetSuccessCount());
            Do("tap");
        }
        Assert.Equal(1, Common.GetStage());
        // After the stage rises the next question comes from Stage2, whose numbers lie between 10
        // and 81.
        Assert.InRange(Question(), 10, 81);
    }
}
