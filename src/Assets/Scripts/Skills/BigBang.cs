/*
 * Area skill: entering the state plays Skill3 with a ghost trail and returns to Idle when it ends.
 * Once the SkillRelease flag is set, Release damages every enemy at multiplier 1 and then calls
 * AddOrUpdateTraits with Slow, 10 and 100 on the caster itself. The flag is then cleared so this
 * runs once.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BigBang : SkillReleaseState
{
	public BigBang(Actor actor , OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		IsRechargingBP = false;
		Cost = 3 ;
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

		m_actor.GhostingEffect.ghostingEnabled = true;

		
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			BattleManager.Instance.SpellActivateEffect( m_actor );

			// GetActors(false) gives the opposing side; an empty list simply skips the loop.
			List<Actor> enemies = m_actor.GetActors(false) ;
			for(int i = 0 ; i < enemies.Count ; i ++)
			{
				enemies[i].GetDamage(m_actor, 1f , false , false ,AttackType.None , true);
			}
			m_actor.AddOrUpdateTraits(TraitTypes.Slow , 10f , 100 , true );
			m_actor.SkillRelease = false;
		}
	}

}
