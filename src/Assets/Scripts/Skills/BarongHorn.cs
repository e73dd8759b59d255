/*
 * Close-range skill that drains health. Entering the state starts the Skill3 animation and a red
 * ghost trail, and the animation's end callback returns the actor to Idle. Each frame, Release
 * waits for the actor's SkillRelease flag, then hits the enemy and heals the caster by the damage
 * dealt. Clearing the flag makes the hit happen once each time the flag is raised.
 */
using DG.Tweening;
using UnityEngine;

public class BarongHorn : SkillReleaseState
{

	public BarongHorn (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Barong_Horn";
		IsRechargingBP = false;
		Cost = 3;
		CastTime = 1f;
		IsCloseRange = true;
		IsOverdrive = false;
		OverdriveType = type ;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill3, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.color = new Color32((byte)255, (byte)0, (byte)0, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;

	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			Actor frontmostEnemy = m_actor.GetFrontmostActor ();
			if( frontmostEnemy != null )
			{
				// The effect is skipped when there is no frontmost enemy, but the damage, heal
				// effect and sound below still run.
				BattleManager.Instance.BarongHornEffect (frontmostEnemy);
			}
			m_actor.MotionModifier = 1.5f;
			// The heal is applied only when DamageEnemy returns a positive amount; e.g. a 40-point
			// hit sets HealAmount to 40 and adds 40 to Health.
			int damage = m_actor.DamageEnemy (TraitTypes.None, 0f, 1f , false, false , AttackType.None, string.Empty , false );
			if( damage > 0 )
			{
				m_actor.sb.HealAmount = damage ;
				m_actor.Health += damage;
			}
			BattleManager.Instance.HealEffect ( m_actor );
			AudioController.Play("heal01");
			m_actor.SkillRelease = false;
		}
	}

}
