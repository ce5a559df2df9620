/*
 * Saves level state with SaveData into a file named after the level in the save folder, then reads
 * it back with Load or after a full Restart. The tests also check the lock rules on load and that
 * Reset changes the state in memory only and writes no file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavedProgressTests : GameTest
{
    [Fact]
    public void ALevelSavedToItsFileLoadsBackAndAFreshStartReadsIt()
    {
        GameLevel level = Asset(2);
        level.isLevelLocked = false;
        level.isLevelSelected = true;
        level.Star_Earth = true;
        level.collectedObjects = 3;
        level.actualTime = 42f;
        level.SaveData(Application.persistentDataPath);
        // The folder passed to SaveData is the save folder, and level 2 is written to a file named
        // Level2.
        Assert.True(File.Exists(Path.Combine(SaveFolder, "Level2")));

        Restart();

        level = Asset(2);
        Assert.False(level.isLevelLocked);
        Assert.True(level.isLevelSelected);
        Assert.True(level.Star_Earth);
        Assert.False(level.Star_Spirit);
        Assert.Equal(3, level.collectedObjects);
        Assert.Equal(42f, level.actualTime);
    }

    [Fact]
    public void TheFirstLevelIsNeverLockedAndALevelWithoutSaveIsLocked()
    {
        GameLevel first = Asset(1);
        first.isLevelLocked = true;
        first.SaveData(Application.persistentDataPath);
        // Load unlocks level 1 even though it was saved as locked.
        first.Load(Application.persistentDataPath);
        Assert.False(first.isLevelLocked);

        GameLevel second = Asset(2);
        second.isLevelLocked = false;
        second.SaveData(Application.persistentDataPath);
        // Once the file is deleted, Load finds no save and locks level 2.
        SerializeManager.GetInstance().DeleteFile(Application.persistentDataPath + "/Level2");
        second.Load(Application.persistentDataPath);
        Assert.True(second.isLevelLocked);
    }

    [Fact]
    public void ResetClearsTheRunAndLocksWithoutWriting()
    {
        GameLevel level = Asset(3);
        level.Star_Wisdom = true;
        level.isLevelLocked = false;
        level.Reset();
        Assert.False(level.Star_Wisdom);
        Assert.True(level.isLevelLocked);
        // Reset locks both the level and its data object, and leaves no Level3 file in the save
        // folder.
        Assert.True(level.data.isLevelLocked);
        Assert.False(File.Exists(Path.Combine(SaveFolder, "Level3")));
    }
}
