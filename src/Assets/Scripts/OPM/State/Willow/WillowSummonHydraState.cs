/*
 * Summons one HydraSpawnBoss reinforcement per cast while the Skill2 animation plays, then returns
 * to Idle. The enemy count picks the branch: at 4 enemies the caster needs 25% health or less, at
 * 3 enemies 55% or less, and at 2 or 1 enemies any health. When no branch matches, the actor
 * switches to Attack. Each branch uses its own second x position, so successive spawns do not
 * share the same spot.
 */
using UnityEngine;

public class WillowSummonHydraState : BehaviourState
{
    private RGTimer m_attackTimer;
    public WillowSummonHydraState(Actor actor)
        : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = WillowSummonHydraInitialize;
        State = WillowSummonHydra;
            
    }

    protected void WillowSummonHydraInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, StateTypes.Idle);
        // Example: with 3 enemies and 50% health, the first test fails on the count and the second
        // passes, giving a spawn whose second position is EnemySideStepMin + 35.
        if (m_actor.HealthPercentage <= 0.25 && BattleManager.Instance.Enemies.Count == 4)               
        {
            // OnCastReleased fires only on the branches that actually summon.
            m_actor.OnCastReleased.Call();
            AudioController.Play("hydra_spit");
            Actor initialSpawn1 = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawnBoss,
            new Vector3(BattleManager.Instance.EnemySideStepMax, 0.0f, -30f),
            new Vector3(BattleManager.Instance.EnemySideStepMax + 15f, 0.0f, -30f));
            initialSpawn1.IsReinforcement = true;
                   
        }
        else if (m_actor.HealthPercentage <= 0.55 && BattleManager.Instance.Enemies.Count == 3)               
        {
            m_actor.OnCastReleased.Call();
            AudioController.Play("hydra_spit");
            Actor initialSpawn2 = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawnBoss,
            new Vector3(BattleManager.Instance.EnemySideStepMax, 0.0f, -30f),
            new Vector3(BattleManager.Instance.EnemySideStepMin + 35f, 0.0f, -30f));
            initialSpawn2.IsReinforcement = true;
        }
        else if (BattleManager.Instance.Enemies.Count == 2)               
        {
            m_actor.OnCastReleased.Call();
            AudioController.Play("hydra_spit");
            Actor initialSpawn3 = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawnBoss,
            new Vector3(BattleManager.Instance.EnemySideStepMax, 0.0f, -30f),
            new Vector3(BattleManager.Instance.EnemySideStepMin, 0.0f, -30f));
            initialSpawn3.IsReinforcement = true;
        }
        else if (BattleManager.Instance.Enemies.Count == 1)               
        {
            m_actor.OnCastReleased.Call();
            AudioController.Play("hydra_spit");
            Actor initialSpawn4 = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawnBoss,
            new Vector3(BattleManager.Instance.EnemySideStepMax, 0.0f, -30f),
            new Vector3(BattleManager.Instance.EnemySideStepMax - 50f, 0.0f, -30f));
            initialSpawn4.IsReinforcement = true;
        }

        else {
            // Nothing to summon under the current count and health, so the actor attacks instead.
            m_actor.SetState(StateTypes.Attack);
        }
    }

    /// <summary>
    /// Empty: the animation and state changes started in the initializer drive the exit.
    /// </summary>
    protected void WillowSummonHydra(float deltaTime)
    {

    }
}
