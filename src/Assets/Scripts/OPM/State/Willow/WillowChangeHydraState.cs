/*
 * Plays the Skill3 animation, which returns to Idle, and replaces the Hydra spawn phase trait on a
 * random actor from GetRandomActor(true). The new trait is chosen from a 0–99 roll and the
 * caster's health, and the matching breath skill name is shown.
 */
using UnityEngine;

public class WillowChangeHydraState : BehaviourState
{
    private RGTimer m_attackTimer;
    public WillowChangeHydraState(Actor actor)
        : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = WillowChangeHydraInitialize;
        State = WillowChangeHydra;
            
    }

    protected void WillowChangeHydraInitialize(params object[] parameters)
    {
#region SPECIAL ATTACK
        

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, StateTypes.Idle);
         
        // Examples: roll 70 at 30% health gives P5; roll 70 at 50% gives P4; roll 70 at full
        // health gives P3; roll 5 gives P1 at any health.
        int randNum = Random.Range(0, 100);
        Actor target = m_actor.GetRandomActor(true);
        BattleManager.Instance.ConcentrateEffect(target);
        // All five phase traits are removed first, so the target ends with exactly one of the
        // traits added below.
        target.RemoveTraits(TraitTypes.HydraSpawnP1);
        target.RemoveTraits(TraitTypes.HydraSpawnP2);
        target.RemoveTraits(TraitTypes.HydraSpawnP3);
        target.RemoveTraits(TraitTypes.HydraSpawnP4);
        target.RemoveTraits(TraitTypes.HydraSpawnP5);

        // The roll thresholds fall through in order: above 60 at 40% health or less, above 35 at
        // 60% or less, above 10 at any health, and otherwise the P1 branch.
        if (randNum > 60 && target != null && m_actor.HealthPercentage <= 0.4f)
        {
            BattleManager.Instance.ShowSkillName("d_Petrify_Breath", m_actor.IsEnemy);
            target.AddOrUpdateTraits(TraitTypes.HydraSpawnP5, -1);
        }
        else if (randNum > 35 && target != null && m_actor.HealthPercentage <= 0.6f)
        { 
            BattleManager.Instance.ShowSkillName("d_Void_Breath", m_actor.IsEnemy);
            target.AddOrUpdateTraits(TraitTypes.HydraSpawnP4, -1);
            target.AddOrUpdateTraits(TraitTypes.Charged, -2);
            target.AddOrUpdateTraits(TraitTypes.Slow, -2);
        }
        else if (randNum > 10 && target != null)
        {
            BattleManager.Instance.ShowSkillName("d_Cyclone_Breath", m_actor.IsEnemy);
            target.AddOrUpdateTraits(TraitTypes.HydraSpawnP3, -1);
        }
        else if(target != null)
        {
            BattleManager.Instance.ShowSkillName("d_Salamander_Breath", m_actor.IsEnemy);
            target.AddOrUpdateTraits(TraitTypes.HydraSpawnP1, -1);
        }  
        #endregion
    }

    /// <summary>
    /// Empty: the animation set in the initializer handles the return to Idle.
    /// </summary>
    protected void WillowChangeHydra(float deltaTime)
    {

    }

}
