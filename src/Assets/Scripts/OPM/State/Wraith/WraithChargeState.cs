/*
 * Has the Wraith channel a cast for two seconds while Fragile (duration 600) with break-point
 * recharge stopped. When the timer fires, it summons a WraithHealer and a WraithClone 50 units to
 * either side and plays Skill1 before idling. The timer is created and started in the initializer
 * but advanced only by the per-frame update, so the summon happens through that update.
 */
using UnityEngine;

public class WraithChargeState : BehaviourState
{

    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public WraithChargeState(Actor actor)
		:base(actor)
	{
        IsRechargingBP = false;
		StateInitializer = WraithCastInitialize;
		State = BerserkCast;
	}

	protected void WraithCastInitialize( params object[] parameters )
	{

        BattleManager.Instance.UseDeathblowEffect(m_actor, new Vector3(0, 0, 0));
        AudioController.Play("deathblowcharge01");
        BattleManager.Instance.ShowSkillName("d_Mirror_Image", m_actor.IsEnemy);
        BattleManager.Instance.FragileTraitVFX(m_actor);
        m_actor.AddOrUpdateTraits(TraitTypes.Fragile, 600f, 100, true);
        // Nothing in this state sets the recharge rate back.
        m_actor.BreakPointRechargeRate = 0;
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);



        m_castTimer = new RGTimer(2f, delegate ()
        {
            cloneWraith();
        });

        m_castTimer.Start();


      
	}

    private void cloneWraith()
    {

        // The healer appears 50 units toward negative x and the clone 50 units toward positive x,
        // both at the caster's y and z.
        Actor blueSpirit = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.WraithHealer, new Vector3(m_actor.Position.x - 50, m_actor.Position.y, m_actor.Position.z));
        Actor redSpirit = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.WraithClone, new Vector3(m_actor.Position.x + 50, m_actor.Position.y, m_actor.Position.z));
        blueSpirit.IsReinforcement = true;
        redSpirit.IsReinforcement = true;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });

        // Both summons start in Idle.
        blueSpirit.SetState(StateTypes.Idle);
        redSpirit.SetState(StateTypes.Idle);
    }


	protected void BerserkCast( float deltaTime )
	{
        // The only place the timer advances; without this call cloneWraith never runs.
        m_castTimer.Update(deltaTime);
    }
}
