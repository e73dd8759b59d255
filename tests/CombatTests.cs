/*
 * Drives a running game through combat scenarios as xUnit facts. Each test opens a Play session,
 * starts a game or stage and waits for battle. It then presses or holds keys and steps frames
 * through GameHost until a condition on the BattleManager singleton's actors holds or a frame
 * budget runs out. The static helpers read that singleton, so they only work once the session has
 * a battle going. Held keys live in the global Input and are released once the awaited condition
 * is met.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static BattleManager Battle => BattleManager.Instance;

    /// <summary>
    /// Checks the key first so a missing state gives false rather than throwing on the indexer; the
    /// state match is by the instance stored in States.
    /// </summary>
    static bool In(Actor a, StateTypes state) => a.States.ContainsKey(state) && a.CurrentState == a.States[state];

    /// <summary>
    /// Any of the three attack states counts, which lets the boss test time its block whichever
    /// attack the boss picks.
    /// </summary>
    static bool Attacking(Actor a) => In(a, StateTypes.Attack) || In(a, StateTypes.Combo) || In(a, StateTypes.Finisher);

    /// <summary>
    /// First throws if no ally has that type, failing the test at this point.
    /// </summary>
    static Actor Ally(CharacterTypes type) => Battle.Allies.First(a => a.BaseStats.CharacterType == type);

    // The leader's spell key, with UP or DOWN held for the other two spells.
    static void Cast(Play play, KeyCode direction = KeyCode.None)
    {
        // Waits up to 300 frames for the leader to read input, so the press below is not lost
        // mid-action.
        Assert.True(GameHost.StepUntil(() => Battle.AllyLeader.CurrentState.IsReadInput, 300));
        Input.SetKey(direction, true);
        play.Press(KeyCode.I);
        Input.SetKey(direction, false);
    }

    [Fact]
    public void TheFourthPressOfAChainFillsTheComboSlotAndFiresTheAllysDeathblow()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        Assert.Equal(4, Battle.SuperAttackHitRequirement); // 1, and a slot more for the leader and each troop
        Actor apollon = Ally(CharacterTypes.Apollon);
        // Four alternating presses six frames apart match the requirement of 4, so the last one
        // completes the chain.
        foreach (KeyCode key in new[] { KeyCode.L, KeyCode.K, KeyCode.L, KeyCode.K })
        {
            play.Press(key);
            GameHost.Step(6);
        }
        Assert.True(GameHost.StepUntil(() => apollon.CurrentState is FalconFeign, 60));
        Assert.True(GameHost.StepUntil(() => Battle.Enemies.Any(e => e.Traits.ContainsKey(TraitTypes.Defenseless)), 180)); // its falcon arrow struck
    }

    [Fact]
    public void ALeaderSpellCastsOnlyOnAFullGaugeAndDrainsIt()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        Actor princess = Battle.AllyLeader;
        Cast(play);
        // With an empty gauge the cast fails and the leader stays behind instead of entering a
        // spell state.
        Assert.IsType<StayBehindState>(princess.CurrentState);

        play.Fight(() => Battle.MainODGauge == 75); // the hits fill it up to CassandrasCoil's cost
        // The enemies' summed health before the cast, so any later drop shows the spell hit.
        int health = Battle.Enemies.Sum(e => e.Health);
        Cast(play);
        Assert.IsType<CassandrasCoil>(princess.CurrentState);
        Assert.Equal(0, Battle.MainODGauge);
        Assert.True(GameHost.StepUntil(() => Battle.Enemies.Sum(e => e.Health) < health, 120));
    }

    [Fact]
    public void TheUpSpellWaitsForAFallenAllyThenRaisesItAndTheDownSpellHealsWithRegen()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        play.WaitForBattle();
        Actor legate = Battle.AllyLeader;
        Actor longinus = Ally(CharacterTypes.Longinus);
        // Waits up to 1200 frames for Longinus to take damage so the heal below has something to
        // restore.
        Assert.True(GameHost.StepUntil(() => longinus.Health < longinus.MaxHealth, 1200));
        Battle.RefreshSpell();

        Cast(play, KeyCode.UpArrow); // GrimsCalling: nobody to raise
        Assert.IsType<StayBehindState>(legate.CurrentState);
        // The gauge is still 250, so the failed raise spent nothing.
        Assert.Equal(250, Battle.UpODGauge);

        int health = longinus.Health;
        Cast(play, KeyCode.DownArrow);
        Assert.IsType<BywwdisBlessing>(legate.CurrentState);
        Assert.True(GameHost.StepUntil(() => longinus.Health > health, 60));
        Assert.True(longinus.Traits.ContainsKey(TraitTypes.Regen));
        Assert.Equal(0, Battle.DownODGauge);

        Actor winchester = Ally(CharacterTypes.Winchester);
        // Health is set straight to zero; the wait needs both the removal from Allies and the
        // leader ready for input.
        winchester.Health = 0;
        Assert.True(GameHost.StepUntil(() => !Battle.Allies.Contains(winchester) && legate.CurrentState.IsReadInput, 300));
        Cast(play, KeyCode.UpArrow);
        Assert.IsType<GrimsCalling>(legate.CurrentState);
        Assert.Equal(0, Battle.UpODGauge);
        // Checks by character type rather than by the removed reference.
        Assert.True(GameHost.StepUntil(() => Battle.Allies.Any(a => a.BaseStats.CharacterType == CharacterTypes.Winchester), 120));
    }

    [Fact]
    public void EnemiesWithoutABehaviourAttackBlockAndCastOnTheirOwn()
    {
        using var play = new Play(2); // a seed whose rolls bring these actions soon after the stage's opening
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        // Collects "Type:State" pairs over every frame; the test passes once all five listed
        // actions have shown up within 1800 frames, and a failure message lists what was seen.
        var seen = new System.Collections.Generic.HashSet<string>();
        string[] actions = { "SoldierMeleeA:Attack", "SoldierMeleeA:Block", "SoldierMeleeA:Skill1Cast", "SoldierMeleeA:Skill1Release", "SoldierBowA:Attack" };
        Assert.True(GameHost.StepUntil(() =>
        {
            foreach (Actor e in Battle.Enemies)
                seen.Add(e.BaseStats.CharacterType + ":" + e.States.First(s => s.Value == e.CurrentState).Key);
            return seen.IsSupersetOf(actions);
        }, 1800), string.Join(", ", seen));
    }

    [Fact]
    public void TheSecondBossFollowsItsBehaviourFlinchesOnAPerfectBlockAndBreaks()
    {
        using var play = new Play();
        play.WaitForScene("TitleScene");
        // Builds save data directly: the first stage cleared with grade NONE and the second as
        // current, then loads StageScene.
        GeneralDataManager data = GeneralDataManager.Instance;
        data.Version = GameVersion.Princess;
        data.SetDefaultGeneralData(GameDifficulty.Normal);
        data.ClearedStageID.Add(StageID.NPI0010);
        data.ClearedStageGrade.Add(StageGrade.NONE);
        data.CurrentStageID = StageID.NPI0020; // as the first stage's result leads on to it
        LoadingManager.Instance.PreLoadLevel("StageScene");
        play.WaitForScene("StageScene");
        play.WaitForBattle();
        play.Fight(() => StageManager.CurrentState != StageState.EngageBattle);
        // Up to 200 presses 20 frames apart, at most 4000 frames, until battle is engaged again
        // with a boss present.
        for (int i = 0; i < 200 && !(StageManager.CurrentState == StageState.EngageBattle && Battle.Enemies.Any(e => e.BaseStats.isBoss)); i++)
        {
            play.Press(KeyCode.Return); // the card and the dialogue before the boss
            GameHost.Step(20);
        }
        // Single throws unless there is exactly one boss.
        Actor squire = Battle.Enemies.Single(e => e.BaseStats.isBoss);
        Assert.IsType<SquireFirstBossBehaviour>(squire.AI);

        Assert.True(GameHost.StepUntil(() => Attacking(squire), 1200));
        // Space is held five frames into the attack, and the flinch must follow within 40 frames.
        GameHost.Step(5);
        Input.SetKey(KeyCode.Space, true);
        Assert.True(GameHost.StepUntil(() => In(squire, StateTypes.Flinch), 40));
        Input.SetKey(KeyCode.Space, false);

        play.Fight(() => In(squire, StateTypes.Break));
        Assert.True(GameHost.StepUntil(() => squire.CurrentState is CrescentMoon, 600)); // it wakes up casting
    }

    [Fact]
    public void AnArcherShootsItsArrowWhichHitsAndAPerfectBlockSendsItBack()
    {
        using var play = new Play(2); // a seed whose rolls bring these actions soon after the stage's opening
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        Projectile arrow = null;
        // The assignment inside the lambda keeps the first enabled enemy projectile found within
        // 900 frames.
        Assert.True(GameHost.StepUntil(() => (arrow = Object.FindObjectsOfType<Projectile>().FirstOrDefault(p => p.enabled && p.IsEnemy)) != null, 900));
        Assert.IsType<Arrow02a>(arrow);
        Actor target = arrow.Actor.GetFrontmostActor(false);
        // Waits until the arrow is less than 10 units ahead of its target on x, then expects the
        // hit within 3 frames.
        Assert.True(GameHost.StepUntil(() => arrow.transform.position.x - target.Position.x < 10f, 120));
        int health = target.Health;
        Assert.True(GameHost.StepUntil(() => target.Health < health, 3)); // as it reaches its target

        // Looks for an arrow whose distance ahead of the target is within 40 of 80, i.e. between
        // 40 and 120 units, so Space is held while it is close.
        Assert.True(GameHost.StepUntil(() => (arrow = Object.FindObjectsOfType<Projectile>().FirstOrDefault(p => p.enabled && p.IsEnemy
            && Mathf.Abs(p.transform.position.x - p.Actor.GetFrontmostActor(false).Position.x - 80f) < 40f)) != null, 900)); // the next one, close
        // The returned arrow is expected to damage the actor GetFrontmostActor(true) gives for the
        // archer.
        Actor front = arrow.Actor.GetFrontmostActor(true);
        health = front.Health;
        Input.SetKey(KeyCode.Space, true);
        // IsEnemy turning false marks the arrow as sent back.
        Assert.True(GameHost.StepUntil(() => !arrow.IsEnemy, 30));
        Input.SetKey(KeyCode.Space, false);
        Assert.True(GameHost.StepUntil(() => front.Health < health, 180));
    }

    [Fact]
    public void ACounterCutShortByAHitIsNotPlayedAfterIt()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        Actor enemy = Battle.Enemies[0];
        // Flinch replaces Counter at once; the assert expects the counter animation never to
        // appear in the next 90 frames.
        enemy.SetState(StateTypes.Counter);
        enemy.SetState(StateTypes.Flinch); // a hit before the counter's one-second delay is up
        Assert.False(GameHost.StepUntil(() => enemy.SpineAnimation.AnimationName == enemy.SpineAnimationList.Counter, 90));
    }

    [Fact]
    public void AHalvedCastTimeLastsOnlyWhileTheCasterHasMagemind()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        play.WaitForBattle();
        Actor enemy = Battle.Enemies.First(e => e.States.ContainsKey(StateTypes.Skill1Cast));
        // Waits for idle, forces the cast and counts frames until the enemy leaves it.
        int CastFrames()
        {
            Assert.True(GameHost.StepUntil(() => In(enemy, StateTypes.Idle), 600));
            enemy.SetState(StateTypes.Skill1Cast);
            int start = GameHost.Frame;
            Assert.True(GameHost.StepUntil(() => !In(enemy, StateTypes.Skill1Cast), 300));
            return GameHost.Frame - start;
        }
        enemy.AddOrUpdateTraits(TraitTypes.Magemind, 10f, 100, false);
        int halved = CastFrames();
        enemy.RemoveTraits(TraitTypes.Magemind);
        // With integer maths, a halved cast of 30 frames needs the normal one to take more than
        // 45.
        Assert.True(CastFrames() > halved * 3 / 2);
    }
}
