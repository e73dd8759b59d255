/*
 * Fires a vulture01 projectile. When SuperAttackHitRequirement is 7, ReleaseInitialize switches to
 * the boosted name with a 1.5 DeathblowRankModifier. Release sets MotionModifier by character
 * type, grants the caster Focused and spawns the projectile.
 */
using UnityEngine;

public class VultureScarBackup : SkillReleaseState
{
	public VultureScarBackup (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		SkillName = "Vulture Scar";
		
		State = Release;
		
		IsRechargingBP = false;
		
		Cost = 3;
        
        CastTime = 3.0f;
		
		IsCloseRange = false;
		
		IsOverdrive = false;
		
		OverdriveType = type;
	}
	
	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2,() => m_actor.SetState(StateTypes.Idle));
		
		if (BattleManager.Instance.SuperAttackHitRequirement == 7)
		{
			m_actor.DeathblowRankModifier = 1.5f;
			SkillName = "Vulture Scar +";
		}
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			// Chaos uses 0.85 and Order 1.15 times the default 1.5, giving 1.275 and 1.725.
			if (m_actor.BaseStats.CharacterType == CharacterTypes.LonginusChaos) m_actor.MotionModifier = 1.275f;
			else if (m_actor.BaseStats.CharacterType == CharacterTypes.LonginusOrder) m_actor.MotionModifier = 1.725f;
			else m_actor.MotionModifier = 1.5f;
			m_actor.AddOrUpdateTraits(TraitTypes.Focused,15, 100);
			BattleManager.NewProjectile(ProjectileType.vulture01,m_actor);
			m_actor.SkillRelease = false;
		}
	}
}
