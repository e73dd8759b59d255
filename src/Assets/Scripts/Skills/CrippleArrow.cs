/*
 * Ranged skill with a CastTime of 5 that, once SkillRelease is set, calls DamageEnemy with the
 * Weak trait (argument 10) at multiplier 1. It then clears the flag so it fires once. Entering the
 * state plays Skill3 with a ghost trail and returns the actor to Idle when the animation ends.
 */
using UnityEngine;
public class CrippleArrow : SkillReleaseState {
	
	public CrippleArrow (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		IsRechargingBP = false;
		Cost = 3;
		CastTime = 5f;
		IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill3, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			m_actor.DamageEnemy(TraitTypes.Weak , 10f , 1f , false , false ,AttackType.None , string.Empty, false);
			m_actor.SkillRelease = false;
		}
	}

}
