/*
 * Ranged skill that launches a squireDeathblow projectile with "stop" once SkillRelease is set.
 * Before firing it sets the caster's MotionModifier to 0.15 and KnockbackModifier to 0, and this
 * state does not reset them. The Skill1 animation returns the actor to Idle.
 */
using UnityEngine;
using DG.Tweening;

public class CrescentMoon : SkillReleaseState
{
	public CrescentMoon(Actor actor , OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		SkillName = "d_CrescentMoon";
		State = Release;

		IsRechargingBP = false;
		Cost = 3;
		CastTime = 1f;
		IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill1, delegate 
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
			m_actor.MotionModifier = 0.15f;
			m_actor.KnockbackModifier = 0f ;

			BattleManager.NewProjectile(ProjectileType.squireDeathblow , m_actor, "stop" );
			AudioController.Play("leech_release");

			m_actor.SkillRelease = false;
		}
	}
}
