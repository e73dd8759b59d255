/*
 * Fires a lance01 projectile. ReleaseInitialize picks one of three forms from
 * SuperAttackHitRequirement. Release sets MotionModifier to 2, grants the caster Focused and fires
 * the projectile.
 */
using UnityEngine;

public class WyvernFang : SkillReleaseState
{
	public WyvernFang (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;

		SkillName = "d_WyvernFang";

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
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1,() => m_actor.SetState(StateTypes.Idle));

		// A value of 6 gives the + form at 1.5 and 7 gives the ++ form at 2.25. Any other value
		// leaves the name and modifier as they were.
		if (BattleManager.Instance.SuperAttackHitRequirement == 6)
		{
			m_actor.DeathblowRankModifier = 1.5f;
			SkillName = "d_WyvernFang+";
		}
		if (BattleManager.Instance.SuperAttackHitRequirement == 7)
		{
			m_actor.DeathblowRankModifier = 2.25f;
			SkillName = "d_WyvernFang++";
		}
	}

	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			m_actor.MotionModifier = 2;
			m_actor.AddOrUpdateTraits(TraitTypes.Focused,10, 100);
			BattleManager.NewProjectile(ProjectileType.lance01,m_actor);
			m_actor.SkillRelease = false;
		}
	}
}
