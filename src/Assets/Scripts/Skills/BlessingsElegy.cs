/*
 * Moves traits from the caster's side onto the enemies. When SkillRelease is set, Release strips
 * every trait from each ally, gathering what RemoveAllTraits returns, then applies each gathered
 * trait to each enemy. The Skill3 animation callback returns the actor to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlessingsElegy : SkillReleaseState
{
	public BlessingsElegy(Actor actor , OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release ;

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
			List<TraitTypes> removedDebuffs = new List<TraitTypes> ();
			List<Actor> allies = m_actor.GetActors(true);
			for(int i = 0 ; i < allies.Count ; i++ )
			{
				// Duplicates are kept: if two allies both lose Weak, Weak is listed twice and
				// applied twice to each enemy.
				removedDebuffs.AddRange( allies[i].RemoveAllTraits());
			}

			List<Actor> enemies = m_actor.GetActors(false);

			for(int i = 0 ; i < enemies.Count ; i++ )
			{
				for(int j = 0 ; j < removedDebuffs.Count ; j++)
				{
					// Work is gathered traits times enemies; e.g. 3 traits and 4 enemies make 12
					// AddOrUpdateTraits calls.
					enemies[i].AddOrUpdateTraits(removedDebuffs[j], 10f , 100, true);
				}
			}

			m_actor.SkillRelease = false;
		}
	}

}
