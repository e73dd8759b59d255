/*
 * Close-range Impale hit that also targets the weakest enemy. On release it looks up the enemy
 * with the lowest HP, calls DamageEnemy with the Marked trait (10, multiplier 1), and then makes
 * that enemy Startled. The Skill3 animation returns the actor to Idle, and the flag is cleared so
 * this runs once.
 */
using UnityEngine;
using DG.Tweening;
public class Condemn : SkillReleaseState
{

	public Condemn (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Condemn";
		IsRechargingBP = false;
		Cost = 3;
		CastTime = 2f;
		IsCloseRange = true;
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

		m_actor.GhostingEffect.color = new Color32((byte)255, (byte)0, (byte)0, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			// The target is looked up before the damage, so it is whichever enemy is weakest at
			// the moment of release.
			Actor weakest = m_actor.GetLowestHP(false);
			m_actor.MotionModifier = 1f ;
			m_actor.DamageEnemy(TraitTypes.Marked , 10f , 1f , false , false ,AttackType.Impale , string.Empty, false);
			// A null result skips the Startled step but not the damage above.
			if (weakest != null) {
				weakest.AddOrUpdateTraits (TraitTypes.Startled, -2f, 100, true);
			}
			m_actor.SkillRelease = false;
		}
	}
}
