/*
 * Runs the game from boot through the title screen and story choice, each test in its own disposed
 * Play session. They check data loading, the title's input delay, and how choosing or cancelling a
 * story sets the game version.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootLoadsTheDataAndShowsTheTitle()
    {
        using var play = new Play();
        // One host step reaches the starting scene, before the title scene loads.
        GameHost.Step();
        Assert.Equal("StartingScene", play.Scene);
        // LoadingManager.Awake has read each data file through its manager.
        Assert.NotEmpty(BattleDataManager.Data);
        Assert.NotEmpty(CharacterDataManager.Data);
        Assert.NotEmpty(DeathblowDataManager.Data);
        Assert.NotEmpty(ExemplarBackstoryDataManager.Data);
        Assert.NotEmpty(StageDataManager.Data);
        Assert.NotEmpty(SpellDataManager.Data);
        Assert.NotEmpty(TraitsDataManager.Data);
        Assert.NotEmpty(TutorialDataManager.Data);
        Assert.NotEmpty(GuideDataManager.Data);
        Assert.NotEmpty(QuestionDataManager.Data);
        play.WaitForScene("TitleScene");
    }

    [Fact]
    public void ConfirmOnTheTitleGoesToTheStoryChoiceWhileNoStoryIsChosen()
    {
        using var play = new Play();
        play.WaitForScene("TitleScene");
        play.Press(KeyCode.Return);
        Assert.Equal("TitleScene", play.Scene); // the title fades in before it takes a key
        // Waiting 2.5 seconds lets the fade finish, so the second Return is accepted.
        play.Wait(2.5f);
        play.Press(KeyCode.Return);
        play.WaitForScene(ConstantVariables.SceneName_CharacterSelectionScene);
    }

    [Fact]
    public void StoryChoiceSetsTheVersionAndShowsTheMainMenu()
    {
        using var play = new Play();
        // The legate choice should store GameVersion.Legate and open the menu with New Game.
        play.OpenMenu(legate: true);
        Assert.Equal(GameVersion.Legate, GeneralDataManager.Instance.Version);
        Assert.Contains("New Game", GameHost.Screen());
    }

    [Fact]
    public void CancelOnTheStoryChoiceGoesBackToTheTitle()
    {
        using var play = new Play();
        play.OpenStoryChoice();
        play.Press(KeyCode.Escape);
        play.WaitForScene("TitleScene");
        // Cancelling leaves the version unchosen, as before the story choice.
        Assert.Equal(GameVersion.None, GeneralDataManager.Instance.Version);
    }
}
