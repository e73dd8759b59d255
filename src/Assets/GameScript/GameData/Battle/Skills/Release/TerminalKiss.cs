/*
 * Hits harder the lower the caster's health is. ReleaseInitialize plays the charge sound and caps
 * attack range at 150. Release turns missing health into a MotionModifier, then hits through
 * DamageEnemy with shockwave and explosion effects.
 */
using System;
using UnityEngine;

public class TerminalKiss : SkillReleaseState
{
	public TerminalKiss (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;

		State = Release;

		SkillName = "d_TerminalKiss";

		IsRechargingBP = false;

		Cost = 3;

		CastTime = 5.0f;

		IsCloseRange = true;

		IsOverdrive = false;

		OverdriveType = type;
	}

	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		AudioController.Play("terminalkiss_charge");
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.color = new Color32(255,249,100,0);
		m_actor.GhostingEffect.ghostingEnabled = true;

		if (m_actor.BaseStats.Range > 150f) m_actor.BaseStats.Range = 150f;
	}

	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			// These are the default bounds. The Order variant scales both by 1.15 (0.575, 9.2) and
			// the Chaos variant by 0.85 (0.425, 6.8).
			float lower = 0.5f;
			float upper = 8f;
			if (m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesOrder)
			{
				lower = 0.575f;
				upper = 9.2f;
			}
			else if (m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesChaos)
			{
				lower = 0.425f;
				upper = 6.8f;
			}
			// The modifier is linear in missing health. At 25% health the default gives 0.5 + 0.75
			// * 7.5 = 6.125, and at full health it equals the lower bound.
			float motion = lower + ((1f-m_actor.HealthPercentage) * (upper-lower));
			// An enemy caster is held to at most 2, whatever its health.
			if (m_actor.IsEnemy && motion > 2) motion = 2;
			m_actor.MotionModifier = motion;
			Actor enemy = m_actor.GetFrontmostActor();
			m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, true, AttackType.None, string.Empty, false);
			BattleManager.Instance.ShockwaveEffect(m_actor);
			if (enemy != null) BattleManager.Instance.TerminalKissExplosionEffect(enemy);
			m_actor.SkillRelease = false;
		}
	}
}
