/*
 * Gives the caster Menace and Nethereal once SkillRelease is raised, then hits every non-null
 * enemy once with GetDamage from the caster. The flag is cleared so this runs once per raise.
 */
using System.Collections.Generic;
using UnityEngine;

public class FerociousRoar : SkillReleaseState
{
	public FerociousRoar (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		State = Release;
		
		IsRechargingBP = false;
		
		Cost = 3;
		
		IsOverdrive = false;
		
		OverdriveType = type;
	}
	
	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.ghostingEnabled = true;
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(m_actor);
			List<Actor> enemies = m_actor.GetActors(false);
			// The traits go on before the damage loop, so they are already in place when the hits
			// land.
			m_actor.AddOrUpdateTraits(TraitTypes.Menace,10, 100);
			m_actor.AddOrUpdateTraits(TraitTypes.Nethereal,10, 100);
			for (int i = 0; i < enemies.Count; i++)
			{
				if (enemies[i] != null)
				{
					enemies[i].GetDamage(m_actor,1, false, false, AttackType.None, true);
				}
			}
			m_actor.SkillRelease = false;
		}
	}
}
