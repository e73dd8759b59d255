/*
 * Hits the frontmost side through DamageEnemy and heals the caster by the damage dealt. The
 * returned amount serves as both the displayed heal and the health gain.
 */
using UnityEngine;

public class DrainBlade : SkillReleaseState
{
	public DrainBlade (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;

		State = Release;

		SkillName = "d_Qilin_Horn";

		IsRechargingBP = false;

		Cost = 3;

		CastTime = 1f;

		IsCloseRange = true;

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
			Actor enemy = m_actor.GetFrontmostActor();
			BattleManager.Instance.PendekarCastDeathblowDisableEffect(enemy,Vector3.zero);
			m_actor.MotionModifier = 1.5f;
			int amount = m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty, false);
			// A zero or negative result leaves health alone, but the heal effect and sound below
			// still play. For example, 240 damage shows and restores 240 health.
			if (amount > 0)
			{
				m_actor.sb.HealAmount = amount;
				m_actor.Health += amount;
			}
			BattleManager.Instance.HealEffect(m_actor);
			AudioController.Play("heal01");
			m_actor.SkillRelease = false;
		}
	}
}
