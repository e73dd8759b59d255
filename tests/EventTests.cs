/*
 * Plays new games to the end of their first battle and checks the stage's events. These cover the
 * timed card question and the upgrade a card applies, the dialogue scenes with typed lines,
 * portraits, music and voices, the tutorial popup with its pages, and events fired directly
 * through BattleEvent.ExecuteEvent. FirstBattleWon returns the Play it created, so each test
 * disposes it with using. The wait helpers fail after a set number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
    static BattleManager Battle => BattleManager.Instance;

    // A new game up to the end of its first battle: the troops attack in turn until no enemy is left.
    static Play FirstBattleWon(GameVersion version, params StageID[] cleared)
    {
        var play = new Play();
        play.NewGame(version, cleared);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        // At most 500 presses, alternating L and K and 10 frames apart, until the battle state
        // ends. The assert after the loop fails the test if 500 presses were not enough.
        for (int i = 0; i < 500 && StageManager.CurrentState == StageState.EngageBattle; i++)
        {
            play.Press(i % 2 == 0 ? KeyCode.L : KeyCode.K);
            GameHost.Step(10);
        }
        Assert.NotEqual(StageState.EngageBattle, StageManager.CurrentState);
        return play;
    }

    /// <summary>
    /// Waits up to 1200 frames for the card popup to accept input.
    /// </summary>
    static void WaitForCards() => Assert.True(GameHost.StepUntil(() => QuestionPopup.InputReady, 1200));

    /// <summary>
    /// Waits up to 3000 frames for the stage to enter its dialogue state.
    /// </summary>
    static void WaitForDialogue() => Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EventDialogue, 3000));

    [Fact]
    public void TheCardEventTypesItsQuestionAndTheKeyOfACardAppliesItsUpgrade()
    {
        using var play = FirstBattleWon(GameVersion.Princess);
        WaitForCards();
        // GameHost.Screen gives text lines such as "label Name: text", and the checks below search
        // it.
        string screen = GameHost.Screen();
        Assert.Contains("label QuestionMessage: Bandits hold the road ahead.", screen);
        foreach (string card in new[] { "TitleText: Attack", "TitleText: Block", "TitleText: Observe" })
            Assert.Contains(card, screen);
        // The three cards are expected to show the sprites InputManager names for ACTION_4,
        // ACTION_3 and ACTION_2.
        foreach (string key in new[] { "ACTION_4", "ACTION_3", "ACTION_2" })
            Assert.Contains("ButtonSprite: " + InputManager.ButtonSpriteNames[key], screen);
        GameHost.Step(60);
        // After 60 frames the timer fill is expected to have drained part of the way, into the
        // range 0.8 to 0.95.
        Assert.InRange(QuestionPopup.Instance.TimerObject.TimerFill.fillAmount, 0.8f, 0.95f);

        // The target is the ally named in the offensive card's description.
        Actor target = Battle.Allies.First(a => screen.Contains("DescriptionText: " + a.BaseStats.CharacterType + " Strength +10%"));
        play.Press(KeyCode.J); // Offensive: "<exemplar> Strength +10%"
        // Exactly one ally's ATKFactor differs from 1, and it is 1.1, the +10% strength.
        Assert.Equal(new[] { 1.1f }, Battle.Allies.Select(a => a.ATKFactor).Where(f => f != 1f));
        Assert.Equal(1.1f, target.ATKFactor);
        Assert.Equal(1, Battle.ChaosOrderModifier);
        Assert.Contains("Notification: Longinus leans toward Chaos.", GameHost.Screen()); // the question's Offensive answer

        // The popup closes within 300 frames, and the answer did not count as a timeout.
        Assert.True(GameHost.StepUntil(() => !QuestionPopup.Instance.gameObject.activeSelf, 300));
        Assert.False(QuestionPopup.TimerOut);
        Assert.True(AudioController.IsPlaying("heal01"));
    }

    [Fact]
    public void MoreCardsThanThePoolHoldsAllShowAndTheTimerRunningOutHalvesThePartysHealth()
    {
        using var play = FirstBattleWon(GameVersion.Legate);
        // Set before the cards show. The popup is then expected to show four CardBG sprites, one
        // for each card.
        StageManager.StageProgress.ExtraCards = 1; // as a "card plus" upgrade gives
        WaitForCards();
        Assert.Equal(4, GameHost.Screen().Split('\n').Count(l => l.Contains("sprite CardBG:")));

        int[] health = Battle.Allies.Select(a => a.Health).ToArray();
        Assert.True(GameHost.StepUntil(() => !QuestionPopup.Instance.gameObject.activeSelf, 900));
        Assert.True(QuestionPopup.TimerOut);
        // After the timer runs out without a key, each ally's health is halved with integer
        // division, for example 55 to 27, in the same order as Allies.
        Assert.Equal(health.Select(h => h / 2), Battle.Allies.Select(a => a.Health));
        Assert.True(AudioController.IsPlaying("hit_dark"));
    }

    [Fact]
    public void TheBossBattlesStartSceneTypesItsLinesMovesThePortraitsAndEndsIntoTheTutorial()
    {
        using var play = FirstBattleWon(GameVersion.Princess);
        WaitForCards();
        play.Press(KeyCode.J);
        WaitForDialogue();
        Assert.True(GameHost.StepUntil(() => DialoguePortraitManager.CurrentActor != null, 120));
        // The order of the portrait keys is checked as well as their names.
        Assert.Equal(new[] { "Longinus", "Apollon" }, DialoguePortraitManager.Actors.Keys);
        // The speaking actor's portrait is white, and the other one is grey.
        Assert.Equal(Color.white, DialoguePortraitManager.Actors["Longinus"].SpineColor);
        Assert.Equal(Color.gray, DialoguePortraitManager.Actors["Apollon"].SpineColor);
        Assert.Equal("forestroad", DialoguePortraitManager.Instance.BGTexture.mainTexture.name);
        Assert.Equal("Event Tension", AudioController.GetCurrentMusic().audioID);

        GameHost.Step(40);
        // After 40 frames the label holds a non-empty, incomplete part of the line.
        string line = "A captain bars the road, Princess. Stay behind us.", typing = DialoguePopup.Instance.DialogueLabelWriter.Label.text;
        Assert.InRange(typing.Length, 1, line.Length - 1);
        // The argument order of StartsWith makes this check that the full line begins with the
        // typed text.
        Assert.StartsWith(typing, line);
        // The confirm icon is expected only once the line has finished typing.
        Assert.True(GameHost.StepUntil(() => DialoguePopup.Instance.ConfirmIcon.gameObject.activeSelf, 120));
        Assert.Contains("label DialogueLabel: " + line, GameHost.Screen());
        Assert.True(AudioController.IsPlaying("v_longinus_01"));

        play.Press(KeyCode.Return); // past the fork, to Apollon's line and voice
        Assert.True(GameHost.StepUntil(() => DialoguePopup.Instance.ConfirmIcon.gameObject.activeSelf, 180));
        Assert.Contains("label SpeakerNameLabel: Apollon", GameHost.Screen());
        Assert.Same(DialoguePortraitManager.Actors["Apollon"], DialoguePortraitManager.CurrentActor);
        Assert.True(AudioController.IsPlaying("v_apollon_01"));

        play.Press(KeyCode.Return);
        // After the last Return, Apollon's portrait has been removed.
        Assert.DoesNotContain("Apollon", DialoguePortraitManager.Actors.Keys);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle, 180));
        Assert.False(DialoguePopup.Instance.gameObject.activeSelf);
        Assert.Equal("Stage Forest", AudioController.GetCurrentMusic().audioID);
        Assert.True(TutorialPopup.IsPlaying); // the event's command: the stage's tutorial
    }

    [Fact]
    public void TheSecondStagesStartScenesEndBackIntoTheBattle()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        foreach (string scene in new[] { "NPI0020_BOSS_START", "NLI0020_BOSS_START" })
        {
            // Each scene is fired directly as a battle-start event with no command.
            new BattleEvent { EventTrigger = BattleEventTrigger.BattleStart, Command = BattleCommand.None, SceneID = scene }.ExecuteEvent();
            Assert.Equal(StageState.EventDialogue, StageManager.CurrentState);
            // Up to 20 Return presses, 30 frames apart. Each scene must close and leave the stage
            // back in battle.
            for (int i = 0; i < 20 && DialoguePopup.Instance.gameObject.activeSelf; i++)
            {
                play.Press(KeyCode.Return);
                GameHost.Step(30);
            }
            Assert.False(DialoguePopup.Instance.gameObject.activeSelf);
            Assert.Equal(StageState.EngageBattle, StageManager.CurrentState);
        }
    }

    [Fact]
    public void OnAClearedStageAction1SkipsTheSceneAndTheTutorialTurnsItsPagesAndIsShownOnce()
    {
        using var play = FirstBattleWon(GameVersion.Legate, StageID.NLI0010);
        WaitForCards();
        play.Press(KeyCode.J);
        WaitForDialogue();
        GameHost.Step(30);
        Assert.Contains("sprite SkipIcon", GameHost.Screen());
        play.Press(KeyCode.I);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle, 120));
        Assert.False(DialoguePopup.Instance.gameObject.activeSelf);

        Assert.True(GameHost.StepUntil(() => TutorialPopup.Instance.gameObject.activeSelf, 60));
        GameHost.Step(30);
        Assert.Contains("NonScreenshotPage: 1 / 2", GameHost.Screen());
        play.Press(KeyCode.I); // not the last page: ACTION_1 does not close it
        play.Press(KeyCode.RightArrow);
        string screen = GameHost.Screen();
        Assert.Contains("NonScreenshotTitle: Deathblow", screen);
        Assert.Contains("NonScreenshotPage: 2 / 2", screen);
        // The last page shows the TutorialOff sprite.
        Assert.Contains("sprite TutorialOff", screen);
        play.Press(KeyCode.LeftArrow);
        Assert.Contains("NonScreenshotPage: 1 / 2", GameHost.Screen());
        play.Press(KeyCode.RightArrow);
        play.Press(KeyCode.I);
        Assert.False(TutorialPopup.IsPlaying);
        Assert.True(GameHost.StepUntil(() => !TutorialPopup.Instance.gameObject.activeSelf, 60));
        Assert.Contains(StageManager.TutorialID, GeneralDataManager.Instance.UnlockedTutorial);

        new BattleEvent { Command = BattleCommand.Tutorial }.ExecuteEvent(); // the same battle's event again
        GameHost.Step(60);
        // Once the tutorial is recorded, the same event is expected not to play it again.
        Assert.False(TutorialPopup.IsPlaying);
    }

    [Fact]
    public void AnEventThatProceedsToTheBattlesEndEndsTheBattleWhenNoEndEventWaits()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        var start = new BattleEvent { EventTrigger = BattleEventTrigger.BattleStart, Command = BattleCommand.ProceedToEndBattle };
        Battle.BattleEventPool.Add(start); // the battle's own events, none of them at its end
        start.ExecuteEvent();
        // IsEndingBattle is set directly, because no end event is waiting in the pool.
        Assert.True(Battle.IsEndingBattle);
    }
}
