/*
 * Once SkillRelease is raised, stalls every enemy and covers the rest of the team. Each enemy's
 * ATB drops to zero and it is forced into Flinch. Then each ally other than the caster gains
 * Nethereal, and the flag is cleared so this happens once per raise.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisruptiveShroud : SkillReleaseState
{
	public DisruptiveShroud (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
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
			for (int i = 0; i < enemies.Count; i++)
			{
				enemies[i].CurrentATBPercentage = 0;
				enemies[i].SetState(StateTypes.Flinch);
			}
			List<Actor> allies = m_actor.GetActors(true);
			for (int i = 0; i < allies.Count; i++)
			{
				// The caster is skipped here, so it never gets its own Nethereal from this skill.
				if (allies[i] != m_actor) allies[i].AddOrUpdateTraits(TraitTypes.Nethereal,10, 100);
			}
			m_actor.SkillRelease = false;
		}
	}
}
