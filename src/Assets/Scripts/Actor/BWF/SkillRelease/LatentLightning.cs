/*
 * Overdrive skill with a 3 second cast that strikes the rear opposing actor with six lightning
 * hits over 1.25 seconds, then paralyzes it and strips its MagicBarrier. Motion and knockback
 * modifiers are set on the caster before the sequence starts. The target is captured once and
 * reused by every callback of a DOTween sequence, which stays in SkillSequenceList until its last
 * step.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LatentLightning : SkillReleaseState {
	public LatentLightning(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_LatentLightning";
		IsRechargingBP = false;
		Cost = 120;
		CastTime = 3f;
		IsCloseRange = false;

		IsOverdrive = true;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters) {
		BasicInitialize(Parameters);

		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => {
			m_actor.SetState(StateTypes.Idle);
		});
	}

	protected override void Release(float deltaTime) {
		if (m_actor.SkillRelease) {
			BattleManager.Instance.SpellActivateEffect(m_actor);
			AudioController.Play("spell_charge01");
			if (!m_actor.IsEnemy) {
				if (GeneralDataManager.Instance.Version == GameVersion.Legate)
				{
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("legate_latentlightning_JP");
					else
						AudioController.Play("legate_latentlightning");
				}
				else if (GeneralDataManager.Instance.Version == GameVersion.Princess)
				{
					if (GeneralDataManager.IsJapaneseVoice)
						AudioController.Play("princess_latentlightning_JP");
					else
						AudioController.Play("princess_latentlightning");
				}
			}
			// These values are set before the sequence starts, so they are already in place when
			// the first hit lands.
			m_actor.MotionModifier = .4f;
			m_actor.KnockbackModifier = 50f;
			Actor enemyToHit = m_actor.GetRearActor(false, true);
			if(enemyToHit != null) {
				// The camera focuses on the target only when the target is an enemy.
				if(enemyToHit.IsEnemy)
					CameraFocusOnActor.Instance.SetActor(enemyToHit, -50f, true);
				BattleManager.Instance.LatentLightningEffect(enemyToHit);
			}
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			// Hits land at 0, 0.25, 0.5, 0.75 and 1.0 s with a multiplier of .2 each, then .6 at
			// 1.25 s, for a summed multiplier of 1.6.
			damageDelay.AppendInterval(0f).AppendCallback(() => {
				if (enemyToHit != null)
					enemyToHit.GetDamage(m_actor, .2f, false, true, AttackType.Lightning);
			});
			damageDelay.AppendInterval(.25f).AppendCallback(() => {
				if (enemyToHit != null)
					enemyToHit.GetDamage(m_actor, .2f, false, true, AttackType.Lightning);
			});
			damageDelay.AppendInterval(.25f).AppendCallback(() => {
				if (enemyToHit != null)
					enemyToHit.GetDamage(m_actor, .2f, false, true, AttackType.Lightning);
			});
			damageDelay.AppendInterval(.25f).AppendCallback(() => {
				if (enemyToHit != null)
					enemyToHit.GetDamage(m_actor, .2f, false, true, AttackType.Lightning);
			});
			damageDelay.AppendInterval(.25f).AppendCallback(() => {
				if (enemyToHit != null)
					enemyToHit.GetDamage(m_actor, .2f, false, true, AttackType.Lightning);
			});
			damageDelay.AppendInterval(.25f).AppendCallback(() => {
				if(enemyToHit != null) {
					enemyToHit.GetDamage(m_actor, .6f, false, true, AttackType.Lightning);
					// Paralysis is applied with the arguments 8 and 75. The list removal below
					// sits outside the null check, so the sequence is removed even when there is
					// no target.
					enemyToHit.AddOrUpdateTraits(TraitTypes.Paralysis, 8f, 75);
					enemyToHit.RemoveTraits(TraitTypes.MagicBarrier);
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play();
			m_actor.SkillRelease = false;
		}
	}
}
