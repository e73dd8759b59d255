/*
 * Drives stages from their start to their result: the party is summoned and runs, troops chain
 * attack, combo and finisher, a perfect block links an attack, and battles end in a stage clear or
 * in a game-over menu with retry, checkpoint or map. Stages are entered through the menu or
 * through Play.NewGame. Each step is waited on by stepping frames until StageManager.CurrentState
 * or a BattleManager flag changes. The helpers handle the recurring chores: pressing Return
 * through dialogue, paging through the tutorial, and killing the leader and waiting for the menu.
 * One test temporarily edits StageDataManager.Data and restores it in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    /// <summary>
    /// BattleManager.Instance is read on every access rather than cached, so after a reload this
    /// returns whatever instance is current.
    /// </summary>
    static BattleManager Battle => BattleManager.Instance;

    /// <summary>
    /// All three hit states count as attacking: attack, combo and finisher.
    /// </summary>
    static bool Attacking(Actor a) => a.CurrentState == a.States[StateTypes.Attack] || a.CurrentState == a.States[StateTypes.Combo] || a.CurrentState == a.States[StateTypes.Finisher];

    /// <summary>
    /// Presses Return at most 100 times, with 20 frames between presses (up to 2000 frames), then
    /// asserts that the condition was met.
    /// </summary>
    static void ConfirmUntil(Play play, System.Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            play.Press(KeyCode.Return);
            GameHost.Step(20);
        }
        Assert.True(done());
    }

    // The battle tutorial opens as the boss battle starts; ACTION_1 on its last page closes it.
    static void CloseTutorial(Play play)
    {
        // Waits up to 120 frames until the tutorial both reports that it is playing and has its
        // object active.
        Assert.True(GameHost.StepUntil(() => TutorialPopup.IsPlaying && TutorialPopup.Instance.gameObject.activeSelf, 120));
        // Each round turns a page and then presses ACTION_1. Five rounds are enough for the pages
        // this tutorial has, and the loop stops once it closes.
        for (int i = 0; i < 5 && TutorialPopup.IsPlaying; i++)
        {
            play.Press(KeyCode.RightArrow);
            play.Press(KeyCode.I);
        }
        Assert.False(TutorialPopup.IsPlaying);
    }

    static void KillLeaderAndWaitForMenu()
    {
        Battle.AllyLeader.Health = 0;
        Assert.True(GameHost.StepUntil(() => Battle.IsGameOver && Battle.IsReadInput));
        // The extra 150 frames let the game-over menu finish appearing before the tests read its
        // text.
        GameHost.Step(150);
    }

    [Fact]
    public void NewGameFromTheMenuSummonsThePartyRunsAndMeetsTheFirstBattle()
    {
        using var play = new Play();
        play.OpenMenu(legate: false);
        play.Press(KeyCode.Return);
        play.WaitForScene("StageScene");

        // The Princess story's first stage is NPI0010.
        Assert.Equal(StageID.NPI0010, StageManager.Instance.StageID);
        Assert.Equal(GameDifficulty.Normal, GeneralDataManager.Instance.Difficulty);
        Assert.Equal(CharacterTypes.Princess, Battle.AllyLeader.BaseStats.CharacterType);
        // The order of the allies matters: Allies[0] is the troop in front.
        Assert.Equal(new[] { CharacterTypes.Longinus, CharacterTypes.Apollon }, Battle.Allies.Select(a => a.BaseStats.CharacterType));
        // Every actor, enemies included, starts in the running state.
        Assert.All(Battle.AllActors, a => Assert.IsType<RunningState>(a.CurrentState));
        float distance = BackgroundMovementManager.Instance.DistanceTraveled;
        GameHost.Step(30);
        Assert.True(BackgroundMovementManager.Instance.DistanceTraveled > distance);
        // Exactly one encounter is queued, and it is the first battle.
        Assert.IsType<BattleEventEncounter>(Assert.Single(StageManager.EncounterList));

        play.WaitForBattle();
        Assert.Equal(new[] { CharacterTypes.SoldierMeleeA, CharacterTypes.SoldierMeleeA, CharacterTypes.SoldierBowA }, Battle.Enemies.Select(e => e.BaseStats.CharacterType));
        // The background stops scrolling while the battle is engaged.
        Assert.Equal(0f, BackgroundMovementManager.Instance.Speed);
    }

    [Fact]
    public void TroopPressesInTheComboWindowChainComboAndFinisherAndTheHitsDealTheirDamage()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        play.WaitForBattle();
        // These 30 frames let the battle settle before the first input.
        GameHost.Step(30);
        Actor longinus = Battle.Allies[0];
        Actor target = longinus.GetFrontmostActor();
        int health = target.Health;

        // L is the Circle troop input, which here is Longinus.
        play.Press(KeyCode.L);
        Assert.Same(longinus.States[StateTypes.Attack], longinus.CurrentState);
        // The second press comes 20 frames after the first so that it falls inside the combo
        // window, and the third comes 18 frames after the combo.
        GameHost.Step(20);
        play.Press(KeyCode.L);
        Assert.True(GameHost.StepUntil(() => longinus.CurrentState == longinus.States[StateTypes.Combo], 30));
        GameHost.Step(18);
        play.Press(KeyCode.L);
        Assert.True(GameHost.StepUntil(() => longinus.CurrentState == longinus.States[StateTypes.Finisher], 30));

        // The damage lands up to 120 frames later, once the projectile hits.
        Assert.True(GameHost.StepUntil(() => target.Health < health, 120));
        int dealt = health - target.Health;
        // The floating number shows the damage as negative, for example 37 dealt is shown as
        // "-37".
        Assert.Contains(target.sb.GetComponentsInChildren<UILabel>(), l => l.text == (-dealt).ToString());
        // The same hit again, as the projectile dealt it: the chain it grew taken back, its critical roll kept.
        Battle.ChainModifier -= 0.01f;
        float rate = longinus.CriticalRate;
        // The critical rate is zeroed so the recomputation makes no fresh roll. Whether the
        // original hit was critical is passed in from the target's last damage modifier.
        longinus.CriticalRate = 0f;
        Assert.Equal(dealt, SolneraUtilities.CalculateDamage(target, longinus, 1f, target.LastDamageReceivedModifier > 1f));
        longinus.CriticalRate = rate;
    }

    [Fact]
    public void BlockInThePerfectWindowTakesNoDamageGivesAPAndTheNextPressLinks()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        play.WaitForBattle();
        // The wait is for a melee enemy mid-attack, so that a held block can meet its hit.
        Assert.True(GameHost.StepUntil(() => Battle.Enemies.Any(e => !e.IsRanged && Attacking(e))));
        play.Press(KeyCode.K); // Winchester spends an action point
        GameHost.Step(5);
        // Health is snapshot after the ACTION_3 press, so the comparison isolates the blocked hit.
        float[] health = Battle.Allies.Select(a => (float)a.Health).ToArray();
        Actor winchester = Battle.Allies.First(a => a.BaseStats.CharacterType == CharacterTypes.Winchester); // a hit may have switched the ranks
        float winchesterAP = winchester.CurrentATBPercentage;

        // Holding Space is the block, and it stays held until the link press below.
        Input.SetKey(KeyCode.Space, true);
        Assert.True(GameHost.StepUntil(() => Battle.AttackLink, 30));
        // Exactly one ally must be recorded as the perfect blocker.
        Actor blocker = Assert.Single(Battle.PerfectBlockActor);
        Assert.Equal(health, Battle.Allies.Select(a => (float)a.Health));
        // The perfect block gives at least 100 more ATB percent than Winchester had after spending
        // its action point.
        Assert.True(winchester.CurrentATBPercentage >= winchesterAP + 100f);

        Actor linker = Battle.Allies.First(a => a != blocker);
        // The linker must press its own troop input: L for Circle, otherwise K.
        play.Press(linker.PlayerTroopInput == Actor.PlayerTroopInputs.Circle ? KeyCode.L : KeyCode.K);
        Input.SetKey(KeyCode.Space, false);
        Assert.Same(linker.States[StateTypes.LinkAttack], linker.CurrentState);
    }

    [Fact]
    public void TheLastEnemyEndsTheBattleAndTheBossEndsTheStageWithItsResult()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        play.WaitForBattle();
        // Fighting ends once the state leaves EngageBattle, meaning the last enemy is down.
        play.Fight(() => StageManager.CurrentState != StageState.EngageBattle);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.Running, 600));
        // After the first battle, the next queued encounter is an upgrade.
        Assert.IsType<UpgradeEventEncounter>(Assert.Single(StageManager.EncounterList));

        // The boss is met through dialogue, which can take up to 3000 frames of running.
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EventDialogue, 3000));
        Assert.IsType<BattleEventEncounter>(Assert.Single(StageManager.EncounterList));
        Assert.NotNull(Battle.EnemyLeader);
        ConfirmUntil(play, () => StageManager.CurrentState == StageState.EngageBattle);
        CloseTutorial(play);
        // The boss counts as beaten once it is gone or its health is zero or below.
        play.Fight(() => Battle.EnemyLeader == null || Battle.EnemyLeader.Health <= 0);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EventDialogue, 600));
        ConfirmUntil(play, () => StageManager.CurrentState != StageState.EventDialogue);

        Assert.True(GameHost.StepUntil(() => Battle.IsStageClear && Battle.IsReadInput, 1200));
        var data = GeneralDataManager.Instance;
        Assert.Contains(StageID.NLI0010, data.ClearedStageID);
        Assert.Contains(StageID.NLI0020, data.UnlockedStageID);
        // Grades are stored parallel to the cleared IDs, so the grade sits at the same index as
        // the stage.
        Assert.NotEqual(StageGrade.NONE, data.ClearedStageGrade[data.ClearedStageID.IndexOf(StageID.NLI0010)]);
        Assert.Single(data.GemData);
        // The result screen shows a rank shield named after the overall grade.
        Assert.Contains("UI_rank_shield_" + Battle.OverallGrade, GameHost.Screen());
        play.Press(KeyCode.Return);
        Assert.True(GameHost.StepUntil(() => LoadingManager.Instance.IsLoadingLevel, 120));
        // Confirming the result sends the game to the Legate map.
        Assert.Equal("MapSceneLegate", LoadingManager.Instance.levelToGo);
    }

    [Fact]
    public void TheLeadersDeathOnTheFirstStageOffersRetryWhichStartsTheStageAgain()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        play.WaitForBattle();
        KillLeaderAndWaitForMenu();
        string screen = GameHost.Screen();
        Assert.Contains("Retry", screen);
        // On a first stage with no checkpoint reached, the menu offers Retry but not Checkpoint.
        Assert.DoesNotContain("Checkpoint", screen);

        play.Press(KeyCode.Return);
        Assert.True(GameHost.StepUntil(() => BattleManager.Instance != Battle || !Battle.IsGameOver));
        play.WaitForScene("StageScene");
        Assert.False(Battle.IsGameOver);
        // Retrying rebuilds the stage from its start, with both allies back.
        Assert.Equal(2, Battle.Allies.Count);
        Assert.Equal(StageState.Running, StageManager.CurrentState);
    }

    [Fact]
    public void WithTheAlliesGoneEnemyHitsBringTheLeaderDownToTheGameOver()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        // The list is copied first because allies leave Allies as they die.
        foreach (Actor ally in Battle.Allies.ToArray())
            ally.Health = 0;
        Assert.True(GameHost.StepUntil(() => Battle.Allies.Count == 0, 600));
        var log = new System.Collections.Generic.List<string>();
        // Debug output is captured into the log and restored in the finally block, so later tests
        // log normally.
        var output = Debug.Output;
        Debug.Output = log.Add;
        try
        {
            // The enemies alone must wear the leader down, which can take up to 20000 frames.
            Assert.True(GameHost.StepUntil(() => Battle.IsGameOver, 20000));
        }
        finally
        {
            Debug.Output = output;
        }
        Assert.Equal(0, Battle.AllyLeader.Health);
        // This shows that an enemy used the Seismic Slash skill on the way to the game over.
        Assert.Contains("loc = Seismic Slash", log);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void DefeatInTheBossBattleOfAClearedStageOffersTheCheckpointAndTheMap()
    {
        using var play = new Play();
        // Marking NLI0010 as cleared is what makes the boss battle offer the checkpoint and the
        // map.
        play.NewGame(GameVersion.Legate, StageID.NLI0010);
        play.WaitForBattle();
        play.Fight(() => StageManager.CurrentState != StageState.EngageBattle);
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EventDialogue, 4000));
        ConfirmUntil(play, () => StageManager.CurrentState == StageState.EngageBattle);
        CloseTutorial(play);
        Assert.True(CheckpointManager.CheckpointReached);
        // The party's health as the boss battle starts, which the checkpoint should restore.
        int[] party = Battle.Allies.Select(a => a.Health).ToArray();

        KillLeaderAndWaitForMenu();
        string screen = GameHost.Screen();
        Assert.Contains("Retry", screen);
        Assert.Contains("Map", screen);
        Assert.Contains("Checkpoint", screen);
        play.Press(KeyCode.Return); // the cursor starts on the checkpoint
        Assert.True(GameHost.StepUntil(() => !Battle.IsGameOver, 600));
        Assert.Equal(StageState.EngageBattle, StageManager.CurrentState);
        // Returning to the checkpoint resumes the boss battle with the same party health and two
        // enemies.
        Assert.Equal(party, Battle.Allies.Select(a => a.Health));
        Assert.Equal(2, Battle.Enemies.Count);
        Assert.True(Battle.AllyLeader.Health > 0);

        KillLeaderAndWaitForMenu();
        // From the checkpoint, two Downs reach the Map entry.
        play.Press(KeyCode.DownArrow);
        play.Press(KeyCode.DownArrow);
        play.Press(KeyCode.Return);
        Assert.True(GameHost.StepUntil(() => LoadingManager.Instance.IsLoadingLevel, 60));
        Assert.Equal("MapSceneLegate", LoadingManager.Instance.levelToGo);
    }

    [Fact]
    public void AStageClearedBeforeAnEventStageIsRecordedAndTheEventStageIsPlayedNext()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        // The stage data table is shared, so the flag is reset in the finally block even if the
        // update throws.
        StageData next = StageDataManager.Data[StageID.NPI0020];
        next.IsEventStage = true;
        try
        {
            GeneralDataManager.Instance.UpdateUnlockedStageID(StageManager.Instance.UnlockedStageID); // as the boss's defeat does
        }
        finally
        {
            next.IsEventStage = false;
        }
        // The stage before the event stage is recorded as cleared, while the event stage itself
        // becomes the current stage and stays uncleared.
        Assert.Contains(StageID.NPI0010, GeneralDataManager.Instance.ClearedStageID);
        Assert.DoesNotContain(StageID.NPI0020, GeneralDataManager.Instance.ClearedStageID);
        Assert.Equal(StageID.NPI0020, GeneralDataManager.Instance.CurrentStageID);
    }
}
