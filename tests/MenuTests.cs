/*
 * Exercises the main menu end to end by booting the game in-process through Play, pressing keys
 * frame by frame through GameHost, and then reading the rendered screen text and singletons such
 * as GeneralDataManager and LoadingManager. Runs that span two boots follow a fixed order: open
 * the menu, build the state, restart on the same folder, then open the menu again. SaveOnTheMap
 * writes the save from the map scene. Restart deletes PlayerPrefs.txt before booting, so only the
 * .dat files carry state into the next run. Each test owns its Play inside a `using`, which gives
 * it a fresh GUID-named save folder and deletes that folder afterwards.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the selection from how the label is drawn: a highlighted label has font size 50 and is
    /// white, and any other look counts as not selected.
    /// </summary>
    static bool Selected(MainMenuManager menu, int label)
    {
        return menu.MenuLabel[label].fontSize == 50 && menu.MenuLabel[label].color == Color.white;
    }

    // The save the map's pause menu makes: GeneralDataManager.SaveData on the map, at `stage`.
    static void SaveOnTheMap(StageID stage, GameDifficulty mode = GameDifficulty.Normal)
    {
        // The data is reset to the defaults for `mode` first, so the entries added below sit on a
        // fresh state rather than on what the earlier menu steps left behind.
        GeneralDataManager.Instance.SetDefaultGeneralData(mode);
        // The stage recorded as cleared is the default current stage, read before the next lines
        // overwrite it. Cleared IDs and grades are appended in pairs so that index i of one list
        // matches index i of the other.
        GeneralDataManager.Instance.ClearedStageID.Add(GeneralDataManager.Instance.CurrentStageID);
        GeneralDataManager.Instance.ClearedStageGrade.Add(StageGrade.A);
        GeneralDataManager.Instance.UnlockedStageID.Add(stage);
        GeneralDataManager.Instance.CurrentStageID = stage;
        // The scene name is "MapScene" followed by the version, for example "MapSceneLegate" for a
        // Legate game.
        string map = "MapScene" + GeneralDataManager.Instance.Version;
        LoadingManager.Instance.PreLoadLevel(map);
        // Both conditions are needed because the scene becomes active before its loading screen is
        // gone. On failure this throws instead of asserting, so the message names the scene that
        // was not reached.
        if (!GameHost.StepUntil(() => SceneManager.GetActiveScene().name == map && !LoadingManager.Instance.IsLoadingLevel))
            throw new System.Exception(map + " not reached");
        GeneralDataManager.SaveData();
    }

    // A new run of the host on the same save folder, with only the .dat files left.
    static void Restart(Play play)
    {
        // Removing the prefs file drops everything the previous run kept in PlayerPrefs, while the
        // .dat saves in the same folder stay.
        File.Delete(Path.Combine(play.DataFolder, "PlayerPrefs.txt"));
        GameHost.Boot(play.DataFolder);
    }

    [Fact]
    public void UpDownMoveTheSelectionAndAHeldKeyRepeats()
    {
        using var play = new Play();
        var menu = play.OpenMenu();
        // Indices as the tests use them: 0 Continue, 1 New Game, 3 One Life Mode, 4 Title Screen.
        Assert.True(Selected(menu, 1)); // New Game
        play.Press(KeyCode.DownArrow);
        // Down from New Game skips index 2 (New Game+), which is not shown without a clear.
        Assert.True(Selected(menu, 3)); // One Life Mode
        Assert.False(Selected(menu, 1));
        // At the 60 frames per second that Play.Wait assumes, 60 frames is one second of holding
        // the key, which covers the first move and both repeats.
        play.Press(KeyCode.UpArrow, 60); // New Game, then after 0.5 s Quit Game, after 0.4 s more Title Screen
        Assert.True(Selected(menu, 4));
        // The label that lost the selection goes back to the grey used for unselected entries.
        Assert.Equal(new Color32(105, 105, 105, 255), (Color32)menu.MenuLabel[1].color);
    }

    [Fact]
    public void WithoutASaveTheMenuHidesContinue()
    {
        using var play = new Play();
        play.OpenMenu();
        string screen = GameHost.Screen();
        Assert.DoesNotContain("Continue", screen);
        Assert.DoesNotContain("New Game+", screen);
        Assert.Contains("One Life Mode", screen);
    }

    [Fact]
    public void LeftRightChangeTheLanguageAndReloadTheData()
    {
        using var play = new Play();
        play.OpenMenu();
        // References to the loaded tables are kept so that the NotSame checks below prove the
        // language change loaded new objects.
        var characters = CharacterDataManager.Data;
        var upgrades = CharacterUpgradeDataManager.Data;
        play.Press(KeyCode.LeftArrow); // English wraps to Indonesian
        Assert.Equal("Indonesian", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.NotSame(characters, CharacterDataManager.Data);
        Assert.NotSame(upgrades, CharacterUpgradeDataManager.Data);
        Assert.Contains("Permainan Baru", GameHost.Screen());
        Assert.Contains("Bahasa Indonesia", GameHost.Screen());
        play.Press(KeyCode.RightArrow);
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Contains("New Game", GameHost.Screen());
    }

    // A Legate game saved at `stage` by one run, and the menu of the next run.
    static MainMenuManager MenuWithASave(Play play, StageID stage)
    {
        // The save is made from the map scene, so the menu must be passed first to enter a story.
        play.OpenMenu();
        SaveOnTheMap(stage);
        Restart(play);
        return play.OpenMenu();
    }

    [Fact]
    public void NewGameOverASaveAsksFirstAndAction1Confirms()
    {
        using var play = new Play();
        var menu = MenuWithASave(play, StageID.NLI0020);
        // With a save present, the cursor starts on Continue, so one Down reaches New Game.
        play.Press(KeyCode.DownArrow); // from Continue to New Game
        play.Press(KeyCode.Return);
        play.Wait(0.2f); // the question slides in
        // An x of 0 means the confirmation panel has finished sliding into place. The next assert
        // shows that nothing has started loading while it waits for an answer.
        Assert.Equal(0f, menu.NewGameConfirmation.localPosition.x);
        Assert.False(LoadingManager.Instance.IsLoadingLevel);
        play.Press(KeyCode.I);
        play.WaitForScene("StageScene");
        // A new game starts at the first stage, not at the saved NLI0020.
        Assert.Equal(StageID.NLI0010, GeneralDataManager.Instance.CurrentStageID);
        Assert.Contains("The Legate's Oath", GameHost.Screen());
    }

    [Fact]
    public void ContinueOpensTheMapAtTheSavedStage()
    {
        using var play = new Play();
        var menu = MenuWithASave(play, StageID.NLI0020);
        Assert.True(Selected(menu, 0));
        Assert.Contains("Continue", GameHost.Screen());
        play.Press(KeyCode.Return);
        play.WaitForScene("MapSceneLegate");
        // The map opens on the saved stage's node.
        Assert.Equal(StageID.NLI0020, WorldMapManager.Instance.CurrentNode.StageID);
        Assert.Contains("Greyspine Pass", GameHost.Screen());
    }

    [Fact]
    public void QuitGameEndsTheProgram()
    {
        using var play = new Play();
        play.OpenMenu();
        play.Press(KeyCode.UpArrow); // New Game wraps to Quit Game
        play.Press(KeyCode.Return);
        // The test checks the engine loop's quit flag, since the process itself keeps running.
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void TitleScreenAndCancelGoBackToTheTitleWithNoStory()
    {
        using var play = new Play();
        play.OpenMenu();
        play.Press(KeyCode.DownArrow);
        play.Press(KeyCode.DownArrow); // Title Screen
        play.Press(KeyCode.Return);
        play.WaitForScene("TitleScene");
        // A Version of None means no story is chosen. Both routes back to the title, the Title
        // Screen entry and Escape, must leave it that way.
        Assert.Equal(GameVersion.None, GeneralDataManager.Instance.Version);
        play.OpenMenu(legate: false);
        play.Press(KeyCode.Escape);
        play.WaitForScene("TitleScene");
        Assert.Equal(GameVersion.None, GeneralDataManager.Instance.Version);
    }

    // A Legate game cleared by one run (its last stage through the stage clear, which writes the clear data),
    // and the menu of the next run.
    static MainMenuManager MenuAfterAClear(Play play)
    {
        play.OpenMenu();
        // Unlike SaveOnTheMap, this path never calls SaveData, so the next run has clear data but
        // no normal save.
        GeneralDataManager.Instance.SetDefaultGeneralData();
        // Mjolnir is added here so the New Game+ test can check that it carries over from the
        // clear.
        GeneralDataManager.Instance.UnlockedCharacter.Add(CharacterTypes.Mjolnir);
        GeneralDataManager.Instance.CurrentStageID = StageID.NLI0020;
        LoadingManager.Instance.PreLoadLevel("StageScene");
        play.WaitForScene("StageScene");
        // Passing the stage's unlocked list to UpdateUnlockedStageID is what sets GameCleared. The
        // next line checks this before the restart.
        GeneralDataManager.Instance.UpdateUnlockedStageID(StageManager.Instance.UnlockedStageID); // as the boss's defeat does
        Assert.True(GeneralDataManager.Instance.GameCleared);
        Restart(play);
        return play.OpenMenu();
    }

    [Fact]
    public void ClearDataIsReadBackNextRunAndTheMenuOffersNewGamePlus()
    {
        using var play = new Play();
        MenuAfterAClear(play);
        Assert.Contains(GameVersion.Legate, ClearData.Instance.ClearedVersion);
        Assert.Contains("New Game+", GameHost.Screen());
        // No Continue appears, because the clearing run wrote no normal save.
        Assert.DoesNotContain("Continue", GameHost.Screen());
        play.Press(KeyCode.Escape);
        // The clear is recorded per version, so the Princess menu does not offer New Game+.
        play.OpenMenu(legate: false); // Princess is not cleared
        Assert.DoesNotContain("New Game+", GameHost.Screen());
    }

    [Fact]
    public void NewGamePlusStartsWithWhatTheClearUnlocked()
    {
        using var play = new Play();
        MenuAfterAClear(play);
        // After a clear, the entry below New Game is New Game+.
        play.Press(KeyCode.DownArrow); // New Game+
        play.Press(KeyCode.Return);
        play.WaitForScene("StageScene");
        Assert.Equal(GameDifficulty.NewGamePlus, GeneralDataManager.Instance.Difficulty);
        Assert.Contains(CharacterTypes.Mjolnir, GeneralDataManager.Instance.UnlockedCharacter);
    }

    [Fact]
    public void OneLifeModeStartsANewOneLifeGame()
    {
        using var play = new Play();
        play.OpenMenu();
        // With New Game+ hidden, Down from New Game lands on One Life Mode.
        play.Press(KeyCode.DownArrow); // One Life Mode
        play.Press(KeyCode.Return);
        play.WaitForScene("StageScene");
        Assert.Equal(GameDifficulty.OneLifeMode, GeneralDataManager.Instance.Difficulty);
        Assert.Equal(StageID.NLI0010, GeneralDataManager.Instance.CurrentStageID);
    }

    [Fact]
    public void OneLifeModeWithItsSaveOpensTheMap()
    {
        using var play = new Play();
        play.OpenMenu();
        SaveOnTheMap(StageID.NLI0020, GameDifficulty.OneLifeMode);
        Restart(play);
        play.OpenMenu();
        // The One Life save is a separate file from the normal save that Continue reads.
        Assert.DoesNotContain("Continue", GameHost.Screen()); // Continue is for the normal save
        // With its own save present, One Life Mode goes to the map instead of starting a new game.
        play.Press(KeyCode.DownArrow);
        play.Press(KeyCode.Return);
        play.WaitForScene("MapSceneLegate");
        Assert.Equal(GameDifficulty.OneLifeMode, GeneralDataManager.Instance.Difficulty);
        Assert.Equal(StageID.NLI0020, WorldMapManager.Instance.CurrentNode.StageID);
    }

    [Fact]
    public void AOneLifeGameOverDeletesItsSave()
    {
        using var play = new Play();
        play.OpenMenu();
        SaveOnTheMap(StageID.NLI0020, GameDifficulty.OneLifeMode);
        // The save file is named after both the mode and the version.
        string save = Path.Combine(play.DataFolder, "SaveDataOneLifeModeLegate.dat");
        Assert.True(File.Exists(save));
        LoadingManager.Instance.PreLoadLevel("StageScene"); // as the map's party selection does
        play.WaitForScene("StageScene");
        // The stage must reach its first battle before the leader's health can be set.
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        BattleManager.Instance.AllyLeader.Health = 0;
        Assert.True(GameHost.StepUntil(() => BattleManager.Instance.IsGameOver && BattleManager.Instance.IsReadInput));
        play.Press(KeyCode.Return);
        play.WaitForScene("TitleScene");
        // The game over must remove the save in both places: the PlayerPrefs key and the .dat
        // file.
        Assert.False(PlayerPrefs.HasKey("SaveDataOneLifeModeLegate"));
        Assert.False(File.Exists(save));
    }
}
