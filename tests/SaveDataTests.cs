using UnityEngine;
using Xunit;

public class SaveDataTests : StandInFixture
{
    public SaveDataTests()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    [Fact]
    public void CloudSaveFormatBringsBackProgress()
    {
        SaveData.Reset();
        SaveData.coin = 120;
        SaveData.AddClearedStage(3);
        SaveData.bestStage = 12;
        SaveData.TrophyData.count_KillLadyBug = 7;
        SaveData.TrophyData.count_ThreeCombo = 2;
        byte[] bytes = SaveData.SaveToBytes();

        SaveData.Reset();
        SaveData.LoadFromBytes(bytes);

        Assert.Equal(120, SaveData.coin);
        Assert.True(SaveData.HasClearedStage(3));
        Assert.Equal(12, SaveData.bestStage);
        Assert.Equal(13, GameManager.Instance.selectStage);
        Assert.Equal(7, SaveData.TrophyData.count_KillLadyBug);
        Assert.Equal(2, SaveData.TrophyData.count_ThreeCombo);
    }
}
