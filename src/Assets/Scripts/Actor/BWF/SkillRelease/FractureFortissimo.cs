/*
 * Overdrive skill that plays Skill3 with ghosting on. On release it starts a DOTween sequence
 * that, after a delay, marks each non-null enemy Defenseless for 5 and strips its MagicBarrier.
 * Voice lines depend on game version and voice language for player actors, and an enemy LegateBOSS
 * uses the Legate lines. The sequence is held in BattleManager's SkillSequenceList while it runs
 * and removes itself in its last callback.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FractureFortissimo : SkillReleaseState {
	public FractureFortissimo(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_FractureFortissimo";
		IsRechargingBP = false;
		Cost = 100;
		CastTime = 0f;
		IsCloseRange = false;

		IsOverdrive = true;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters) {
		BasicInitialize(Parameters);

		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => {
			m_actor.SetState(StateTypes.Idle);
		});

		// Ghosting is enabled on entry, and nothing in this state turns it off.
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime) {
		if (m_actor.SkillRelease) {
			BattleManager.Instance.SpellActivateEffect(m_actor);
			if (!m_actor.IsEnemy)
			{
				if (GeneralDataManager.Instance.Version == GameVersion.Princess) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("princess_fracturefortissimo_JP");
					else
						AudioController.Play("princess_fracturefortissimo");
				} else if (GeneralDataManager.Instance.Version == GameVersion.Legate) {
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("legate_fracturefortissimo_JP");
					else
						AudioController.Play("legate_fracturefortissimo");
				}
			}
			else if (m_actor.BaseStats.CharacterType == CharacterTypes.LegateBOSS) {
				if (GeneralDataManager.IsJapaneseVoice)
					AudioController.Play("legate_fracturefortissimo_JP");
				else
					AudioController.Play("legate_fracturefortissimo");
			}
			AudioController.Play("spell_charge01");
			BattleManager.Instance.ShieldBreakEffect(m_actor, false);
			Sequence animeDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(animeDelay);
			// Timing: the fracture sound plays at 1.2 s after release, and the trait changes
			// follow 0.15 s later, at 1.35 s.
			animeDelay.AppendInterval(1.2f).AppendCallback(() => {
				AudioController.Play("fracture01");
			});
			animeDelay.AppendInterval(.15f).AppendCallback(() => {
				// Enemies are fetched inside the callback, so the list reflects the battle at 1.35
				// s rather than at the moment of release.
				List<Actor> enemies = m_actor.GetActors(false);
				CameraShake.instance.ForceShake(0f, 8f);
				for (var i = 0; i < enemies.Count; i++) {
					if (enemies[i] != null) {
						enemies[i].AddOrUpdateTraits(TraitTypes.Defenseless, 5f);
						enemies[i].RemoveTraits(TraitTypes.MagicBarrier);
					}
				}
				BattleManager.Instance.SkillSequenceList.Remove(animeDelay);
			});
			animeDelay.Play();
			m_actor.SkillRelease = false;
		}
	}
}
