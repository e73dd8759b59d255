/*
 * Gives the Chainmaker trait to every ally from GetActors(true) once SkillRelease is raised, then
 * clears the flag so the buff is handed out once per raise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Encouragement : SkillReleaseState
{
	public Encouragement (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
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
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.ghostingEnabled = true;
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(m_actor);
			List<Actor> allies = m_actor.GetActors(true);
			for (int i = 0; i < allies.Count; i++)
			{
				// There is no self check in this loop, so the caster receives Chainmaker too.
				allies[i].AddOrUpdateTraits(TraitTypes.Chainmaker,10, 100);
			}
			m_actor.SkillRelease = false;
		}
	}
}
