/*
 * Follows a new Princess game through the stage's opening and checks the battle pause menu. The
 * opening shows a curtain sprite with the chapter and stage names and a blank background. The
 * sprite and the names then fade, and the party runs into its first battle against two melee
 * soldiers and an archer. Pausing is tested on a stage not yet cleared, whose menu has no Forfeit.
 * It is also tested on a cleared one, where confirming Forfeit starts loading the Legate map
 * scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests
{
    static BattleManager Battle => BattleManager.Instance;

    [Fact]
    public void TheStageOpensBehindTheCurtainWithItsNamesWhichFadeThenThePartyMeetsTheFirstBattle()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        string screen = GameHost.Screen();
        Assert.Contains("OpEndFadeSprite", screen);
        Assert.Contains("ChapterName: Chapter 1: The Princess Rides Out", screen);
        Assert.Contains("StageName: Whisperwood Road", screen);
        Assert.Contains("BGTexture: BlankBG", screen);
        play.Press(KeyCode.P);
        Assert.False(BattleManager.IsPaused); // not before the intro is over

        // Each wait is bounded in frames, so a missed fade fails instead of hanging.
        Assert.True(GameHost.StepUntil(() => !GameHost.Screen().Contains("OpEndFadeSprite"), 600));
        Assert.DoesNotContain("BGTexture", GameHost.Screen());
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.Running && Battle.Allies.All(a => a.CurrentState is RunningState), 120));
        Assert.True(GameHost.StepUntil(() => !GameHost.Screen().Contains("Whisperwood Road"), 600));
        play.WaitForBattle();
        // The order of the enemies is checked as well as their types.
        Assert.Equal(new[] { CharacterTypes.SoldierMeleeA, CharacterTypes.SoldierMeleeA, CharacterTypes.SoldierBowA }, Battle.Enemies.Select(e => e.BaseStats.CharacterType));

        // The first stage, not yet cleared, can't be forfeited: its menu only resumes.
        play.Press(KeyCode.P);
        Assert.True(BattleManager.IsPaused);
        screen = GameHost.Screen();
        Assert.Contains("Resume", screen);
        Assert.DoesNotContain("Forfeit", screen);
        play.Press(KeyCode.Escape);
        play.Press(KeyCode.DownArrow);
        // Escape and DownArrow leave the game paused here. With Forfeit absent, Return resumes and
        // hides the menu.
        Assert.True(BattleManager.IsPaused);
        play.Press(KeyCode.Return);
        Assert.False(BattleManager.IsPaused);
        Assert.False(Battle.PauseMenuWidget.gameObject.activeSelf);
    }

    [Fact]
    public void PauseInABattleOpensTheMenuWhichResumesOnCancelAndForfeitsToTheMapOnConfirmation()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate, StageID.NLI0010);
        play.WaitForBattle();
        play.Press(KeyCode.P);
        Assert.True(BattleManager.IsPaused);
        string screen = GameHost.Screen();
        Assert.Contains("Resume", screen);
        Assert.Contains("Forfeit", screen);
        play.Press(KeyCode.Escape);
        Assert.False(BattleManager.IsPaused);
        Assert.False(Battle.PauseMenuWidget.gameObject.activeSelf);

        play.Press(KeyCode.P);
        play.Press(KeyCode.DownArrow);
        // DownArrow moves the highlight to the second label, Forfeit, which is white. The Color32
        // with all channels at 255 converts to a Color of 1, 1, 1, 1.
        Assert.Equal((Color)new Color32(255, 255, 255, 255), Battle.PauseMenuLabel[1].color);
        play.Press(KeyCode.Return);
        GameHost.Step(10);
        // The 10-frame steps let the confirmation panel move. It sits at x 0 while shown and at
        // 1920 after Escape, when the menu returns.
        Assert.Equal(0f, Battle.ForfeitConfirmation.localPosition.x);
        Assert.False(Battle.PauseMenuWidget.gameObject.activeSelf);
        play.Press(KeyCode.Escape); // back to the menu, its cursor on Resume
        GameHost.Step(10);
        Assert.Equal(1920f, Battle.ForfeitConfirmation.localPosition.x);
        Assert.True(Battle.PauseMenuWidget.gameObject.activeSelf);
        Assert.True(BattleManager.IsPaused);

        play.Press(KeyCode.DownArrow);
        play.Press(KeyCode.Return);
        // DownArrow and the first Return open the confirmation, and the second Return confirms the
        // forfeit.
        play.Press(KeyCode.Return);
        Assert.True(GameHost.StepUntil(() => LoadingManager.Instance.IsLoadingLevel, 60));
        Assert.Equal("MapSceneLegate", LoadingManager.Instance.levelToGo);
    }
}
