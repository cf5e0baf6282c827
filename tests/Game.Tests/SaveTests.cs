/*
 * Checks that save data survives a restart, both plain and encrypted. The first start writes
 * tsdata.dat into the test data folder, a changed gold total is saved, and after an engine reset a
 * second start reads it back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// The single frame lets the managers run their startup, which creates the save file.
    /// </summary>
    void StartManagers(bool encrypt)
    {
        Set(Add<SaveFileManager>(), "encryptSaveData", encrypt);
        Add<ServerTimeGetter>();
        Add<SaveDataManager>();
        EngineLoop.RunFrames(1);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FirstStartWritesANewSaveThatTheNextStartReadsBack(bool encrypt)
    {
        string file = Path.Combine(dataDir, "tsdata.dat");
        Assert.False(File.Exists(file));
        StartManagers(encrypt);
        Assert.True(File.Exists(file));
        Assert.Equal(1, SaveDataManager.singleton.saveData.summonerUnlocked);

        SaveDataManager.singleton.saveData.totalGold = 1234;
        SaveDataManager.singleton.SaveFile();
        // The JSON text is readable only when encryption is off.
        Assert.Equal(!encrypt, File.ReadAllText(file).Contains("\"totalGold\":1234"));

        EngineLoop.Reset();
        StartManagers(encrypt);
        Assert.Equal(1234, SaveDataManager.singleton.saveData.totalGold);
        Assert.Empty(EngineLoop.errors);
    }
}
