/*
 * Close-range Dark attack on every enemy. Entering the state plays Skill2 with a red ghost trail
 * and returns to Idle when the animation ends. On release it plays the activation effect and, for
 * each non-null enemy, adds CoatCripple to the caster and deals 1.75 times Dark damage. The flag
 * is then cleared so this happens once.
 */
using DG.Tweening;
using UnityEngine;
public class Bonecutter : SkillReleaseState
{

	public Bonecutter (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		SkillName = "d_Bonecutter";
		State = Release;
		IsRechargingBP = false;
		Cost = 3;
		CastTime = 1.5f;
		IsCloseRange = true;
		IsOverdrive = false;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);
		
		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill2, delegate 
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
			m_actor.MotionModifier = 1f;
			BattleManager.Instance.SpellActivateEffect( m_actor );
			var enemies = m_actor.GetActors(false);

			for(int i = 0 ; i < enemies.Count ; i++)
			{
				if( enemies[i] != null )
				{
					// This trait call targets the caster and sits inside the loop, so it runs once
					// per non-null enemy; with three enemies it is called three times.
					m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple , -2f , 100 , true );
					enemies[i].GetDamage( m_actor, 1.75f , false , true , AttackType.Dark , true  );
				}
			}

			m_actor.SkillRelease = false;
		}
	}
}
