using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerDataTests
{
    private static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bytes");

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
        data.RegistSilber(11);
        data.RegistGold(13);
        data.Save();

        var loaded = new PlayerData(path);
        Assert.Equal(1, loaded.GetPlayCount(0));
        Assert.Equal(2, loaded.GetLovePoint(0));
        Assert.Equal(new[] { 7, 11, 13 }, loaded.GetPrimeNumberList());
        Assert.True(loaded.IsBronze(7) && loaded.IsSilver(11) && loaded.IsGold(13));
        Assert.Equal(1, loaded.GetQuestionCount(7));
        Assert.Equal(1, loaded.GetSuccessCount(7));
        Assert.Equal(13, loaded.GetMaxSearchPrimeNumber());
        Assert.Equal(0, loaded.AddPlayCount(0)); // last play time came back: no hours have passed
        File.Delete(path);
    }
}
