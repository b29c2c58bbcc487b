/*
 * Tests PlayerData and CryptUtil: saving and loading, damaged files, love levels, play counts,
 * trophy lists and lot drawing. Love reaches the private save data through reflection and returns
 * its live entry, so tests both read it and set its fields. Each test writes to its own temporary
 * file. The assembly attribute turns off parallel test runs for the whole test assembly, whose
 * scene tests share static engine state, environment variables and the standard error stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerDataTests
{
    private static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bytes");

    internal static CharacterLovePointObj Love(PlayerData data, int girl)
    {
        // Reads the private _saveData field, so a rename of that field breaks these tests at run
        // time, not at compile time.
        var save = (SaveData)typeof(PlayerData).GetField("_saveData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
        return save.characterLovePointList[girl];
    }

    [Fact]
    public void SavedDataComesBackInANewPlayerData()
    {
        string path = TempFile();
        var data = new PlayerData(path);
        data.AddPlayCount(0);
        data.AddQuestionCount(0);
        data.AddCorrectCount(0);
        data.RegistQuestion(7);
        data.RegistPrimeNumber(7);
        data.RegistSilver(11);
        data.RegistGold(13);
        DateTime lastPlay = Love(data, 0).lastPlayTime;
        data.Save();

        var loaded = new PlayerData(path);
        Assert.Equal(1, loaded.GetPlayCount(0));
        // One play gives 2 love points; the question and correct counts alone leave the points at
        // that.
        Assert.Equal(2, loaded.GetLovePoint(0));
        Assert.Equal((1, 1), (Love(loaded, 0).questionCount, Love(loaded, 0).correctCount));
        Assert.Equal(lastPlay, Love(loaded, 0).lastPlayTime);
        // DateTime equality ignores Kind, so Kind is checked on its own.
        Assert.Equal(lastPlay.Kind, Love(loaded, 0).lastPlayTime.Kind);
        // The list takes bronze, silver and gold primes together, ascending.
        Assert.Equal(new[] { 7, 11, 13 }, loaded.GetPrimeNumberList());
        Assert.True(loaded.IsBronze(7) && loaded.IsSilver(11) && loaded.IsGold(13));
        Assert.Equal((1, 1), (loaded.GetQuestionCount(7), loaded.GetSuccessCount(7)));
        Assert.Equal(13, loaded.GetMaxSearchPrimeNumber());
        // The last-game list is not part of the saved file, so it is empty after loading.
        Assert.Empty(loaded.GetLastGamePrimeNumbers());
        File.Delete(path);
    }

    [Fact]
    public void MissingOrDamagedFileGivesFreshData()
    {
        string path = TempFile();
        Assert.Equal(0, new PlayerData(path).GetTotalPlayCount());
        var data = new PlayerData(path);
        data.AddPlayCount(0);
        data.Save();
        byte[] bytes = File.ReadAllBytes(path);
        // Cutting off the last byte must make the load fall back to fresh data, which starts with
        // one found character.
        File.WriteAllBytes(path, bytes[..^1]);
        var damaged = new PlayerData(path);
        Assert.Equal(0, damaged.GetTotalPlayCount());
        Assert.Equal(1, damaged.GetFindCharacterNum());
        File.Delete(path);
    }

    [Fact]
    public void CryptUtilDecryptsEveryBlock()
    {
        var crypt = new CryptUtil("SAVE_DATA_KEY_PLACEHOLDER_32BYTE");
        byte[] src = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
        crypt.EncryptAes(src, out string iv, out byte[] encrypted);
        crypt.DecryptAes(encrypted, iv, out byte[] decrypted);
        // The decrypted array may run past the 1000 source bytes; any such trailing bytes must be
        // zero.
        Assert.Equal(src, decrypted.Take(src.Length));
        Assert.All(decrypted.Skip(src.Length), b => Assert.Equal(0, b));
    }

    /// <summary>
    /// From the cases: 10 questions with 8 right take 20 points, 10 per wrong answer; negative
    /// stored points give level 0, points made negative by the penalty give 1, and 500 points with
    /// none wrong give 5.
    /// </summary>
    [Theory]
    [InlineData(-1, 0, 0, 0)]   // negative points: level 0
    [InlineData(0, 10, 0, 1)]   // the wrong-answer penalty makes it negative: level 1
    [InlineData(0, 0, 0, 1)]    // no question yet
    [InlineData(70, 10, 8, 3)]  // (70 - 20) / 20 = 2, shown as 3
    [InlineData(500, 10, 10, 5)]
    public void LoveLevel(int lovePoint, int questions, int correct, int level)
    {
        var data = new PlayerData(TempFile());
        CharacterLovePointObj love = Love(data, 0);
        (love.lovePoint, love.questionCount, love.correctCount) = (lovePoint, questions, correct);
        Assert.Equal(level, data.GetLoveLevel(0));
    }

    [Fact]
    public void PlayCountGivesPointsAndCostsTheOthersAndTheAbsent()
    {
        var data = new PlayerData(TempFile());
        // A second girl is unlocked, so plays of one girl now cost the other.
        data.AddFindCharacter();
        // The first play reports 0 hours since the last one, gives girl 0 two points and takes one
        // from girl 1.
        Assert.Equal(0, data.AddPlayCount(0));
        Assert.Equal((2, -1), (data.GetLovePoint(0), data.GetLovePoint(1)));

        Love(data, 1).lastPlayTime = DateTime.Now.AddHours(-30.5);
        // Thirty and a half hours since her last play is reported as 30.
        Assert.Equal(30, data.AddPlayCount(1));
        // Girl 1 goes from -1, gains 2 for the play and loses 7 for the 30 hours away.
        Assert.Equal(-1 + 2 - 7, data.GetLovePoint(1));
        Assert.Equal(1, data.GetLovePoint(0));
        // The last play time was just set, so the hours count starts again from 0.
        Assert.Equal(0, data.AddPlayCount(1)); // measured from the play just made
        Assert.Equal(3, data.GetTotalPlayCount());
    }

    [Fact]
    public void TrophiesFillTheListsAndRaiseTheMaximum()
    {
        var data = new PlayerData(TempFile());
        data.RegistQuestion(3);
        data.RegistGold(5);
        data.RegistPrimeNumber(5);
        data.RegistPrimeNumber(7);
        data.RegistSilver(11);
        // The gold and the bronze on 5 give a single entry.
        Assert.Equal(new[] { 5, 7, 11 }, data.GetPrimeNumberList()); // 3 was only asked
        Assert.Equal(new[] { 7 }, data.GetLastGamePrimeNumbers());   // gold 5 is left out
        Assert.Equal(11, data.GetMaxSearchPrimeNumber());
        Assert.Equal(1, data.GetSilverCount());
        data.ResetLastGamePrimeNumbers();
        Assert.Empty(data.GetLastGamePrimeNumbers());
    }

    [Fact]
    public void DrawLotsSkipsTrophiesThenOffersTheNextPrimeThenNothing()
    {
        var primes = new PrimeNumbers(10);
        var data = new PlayerData(TempFile());
        data.RegistSilver(3);
        // Primes below 10 are 2, 3, 5 and 7; with 3 silver and skipping trophies, every draw gives
        // 2.
        for (int i = 0; i < 20; i++) Assert.Equal(2, primes.DrawLots(data, true));
        Assert.Contains(primes.DrawLots(data, false), new[] { 2, 3 });
        data.RegistSilver(2);
        // With 2 and 3 both silver the draw moves on to 5; once every prime has a trophy it gives
        // -1.
        Assert.Equal(5, primes.DrawLots(data, true));
        data.RegistSilver(5);
        data.RegistSilver(7);
        Assert.Equal(-1, primes.DrawLots(data, true));
    }
}
