/*
 * Deals one DamageEnemy hit once SkillRelease is raised, then puts the Weak trait on the caster
 * itself and clears the flag, so the effect runs once per raise.
 */
using UnityEngine;

public class DesperateStrike : SkillReleaseState
{
	public DesperateStrike (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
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
			m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty, false);
			// Weak goes on the caster, not the target, and only after the damage call.
			m_actor.AddOrUpdateTraits(TraitTypes.Weak,10, 100);
			m_actor.SkillRelease = false;
		}
	}
}
