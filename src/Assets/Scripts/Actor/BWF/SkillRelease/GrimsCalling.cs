/*
 * Overdrive skill that summons a character from BattleManager's available pool beside the caster,
 * then refreshes that character's HP display and the auto-skill UI. IsUsable gates the skill on
 * the pool search returning a type other than None, and Release repeats that search when it
 * summons.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class GrimsCalling : SkillReleaseState {
	public GrimsCalling(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_Soulmancy";
		IsRechargingBP = false;
		Cost = 250;
		CastTime = 0f;
		IsCloseRange = false;

		IsOverdrive = true;
		OverdriveType = type;
	}

	public override bool IsUsable { get { return BattleManager.Instance.SearchAvailableCharacterPool() != CharacterTypes.None; } }

	protected override void ReleaseInitialize(params object[] Parameters) {
		BasicInitialize(Parameters);

		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => {
			m_actor.SetState(StateTypes.Idle);
		});
	}

	protected override void Release(float deltaTime) {
		if (m_actor.SkillRelease) {
			BattleManager.Instance.SpellActivateEffect(m_actor);
			if (GeneralDataManager.Instance.Version == GameVersion.Princess) {
				if(GeneralDataManager.IsJapaneseVoice)
					AudioController.Play("princess_soulmancy_JP");
				else 
					AudioController.Play("princess_soulmancy");
			} else if (GeneralDataManager.Instance.Version == GameVersion.Legate) {
				if (GeneralDataManager.IsJapaneseVoice)
					AudioController.Play("legate_soulmancy_JP");
				else
					AudioController.Play("legate_soulmancy");
			}
			BattleManager.Instance.isPlayerMagic = false;
			AudioController.Play("resurrection01");
			// The summon is placed 250 units along x, scaled by BackMultiplier, at y 0 and a
			// random z between -30 and 0; for example, a caster at x 100 with a multiplier of -1
			// places it at x -150.
			Actor soul = BattleManager.Instance.SummonCharacter(BattleManager.Instance.SearchAvailableCharacterPool(), new Vector3(m_actor.Position.x + 250f * m_actor.BackMultiplier, 0, UnityEngine.Random.Range(-30f, 0)));
			Vector3 vecSoul = new Vector3(1f, 1f, 1f);
			// Scale is forced to 1 on every axis after spawning.
			soul.gameObject.transform.localScale = vecSoul;
			BattleManager.Instance.UpdateCharacterStatusHP(BattleManager.Instance.GetActorFormation(soul.BaseStats.CharacterType), soul, true);
			BattleManager.Instance.ResetAutoSkillUI(true);
			// The resurrect effect plays on the ally leader, not on the summoned actor.
			BattleManager.Instance.ResurrectEffect(BattleManager.Instance.AllyLeader);
			m_actor.SkillRelease = false;
		}
	}
}
