/*
 * Overdrive skill with a 2 second cast that runs BattleManager's LucidVision effect for the
 * caster. It then plays an actor effect for each non-null ally, calls RemoveTraits(false) and
 * applies Hawkeye for 5 with the arguments 100 and false. Version and voice-language lines play
 * only for non-enemy casters, which also clear isPlayerMagic.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LucidVision : SkillReleaseState {
	public LucidVision(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_LucidVision";
		IsRechargingBP = false;
		Cost = 65;
		CastTime = 2f;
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
		if (m_actor.SkillRelease) {
			BattleManager.Instance.SpellActivateEffect(m_actor);
			AudioController.Play("spell_charge01");
			if (!m_actor.IsEnemy) {
				if (GeneralDataManager.Instance.Version == GameVersion.Princess) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("princess_lucidvision_JP");
					else
						AudioController.Play("princess_lucidvision");
				} else if (GeneralDataManager.Instance.Version == GameVersion.Legate) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("legate_lucidvision_JP");
					else
						AudioController.Play("legate_lucidvision");
				}
				BattleManager.Instance.isPlayerMagic = false;
			}
			BattleManager.Instance.LucidVision(m_actor);
			AudioController.Play("lucidvision_eye");
			List<Actor> AlliedActors = m_actor.GetActors(true);
			AudioController.Play("lucidvision_effect");
			for (var i = 0; i < AlliedActors.Count; i++) {
				if (AlliedActors[i] != null) {
					BattleManager.Instance.LucidVisionActorEffect(AlliedActors[i]);
					// Traits are removed before Hawkeye is added, so this removal cannot clear the
					// new Hawkeye.
					AlliedActors[i].RemoveTraits(false);
					AlliedActors[i].AddOrUpdateTraits(TraitTypes.Hawkeye, 5f, 100, false);
				}
			}
			// Cleared last so the release block runs once each time the flag is set.
			m_actor.SkillRelease = false;
		}
	}
}
