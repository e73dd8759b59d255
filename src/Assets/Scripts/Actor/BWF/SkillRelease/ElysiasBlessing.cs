/*
 * Overdrive skill state that plays the Skill1 animation and, on release, heals each non-null ally
 * returned by GetActors(true) by 40% of its maximum health. The constructor binds
 * ReleaseInitialize and Release as the state's entry and per-tick callbacks. The animation's
 * completion callback returns the actor to Idle.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElysiasBlessing : SkillReleaseState {
	public ElysiasBlessing(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_ElysiasBlessing";
		IsRechargingBP = false;
		Cost = 125;
		CastTime = 0f;
		IsCloseRange = false;

		IsOverdrive = true;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters) {
		BasicInitialize(Parameters);

		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => {
			m_actor.SetState(StateTypes.Idle);
		});
	}

	protected override void Release(float deltaTime) {
		// Acts only while SkillRelease is set and clears it at the end, so the heal runs once per
		// release rather than on every tick.
		if (m_actor.SkillRelease == true) {
			BattleManager.Instance.SpellActivateEffect(m_actor);
			if (!m_actor.IsEnemy)
			{
				if (GeneralDataManager.Instance.Version == GameVersion.Princess) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("princess_elysiasblessing_JP");
					else
						AudioController.Play("princess_elysiasblessing");
				} else if (GeneralDataManager.Instance.Version == GameVersion.Legate) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("legate_elysiasblessing_JP");
					else
						AudioController.Play("legate_elysiasblessing");
				}
				BattleManager.Instance.isPlayerMagic = false;
			}
			List<Actor> ally = m_actor.GetActors(true);
			AudioController.Play("heal01");
			for (int i = 0; i < ally.Count; i++) {
				if(ally[i] != null) {
					// The amount is stored on sb before it is added, and the int cast truncates: a
					// MaxHealth of 1234 gives 493.6, which becomes 493.
					ally[i].sb.HealAmount = (int)(ally[i].MaxHealth * .4f);
					ally[i].Health += ally[i].sb.HealAmount;
					BattleManager.Instance.HealEffect(ally[i]);
				}
			}
			m_actor.SkillRelease = false;
		}
	}
}
