/*
 * Defines an overdrive skill state costing 200 with a 2 second cast that plays Skill1. When
 * SkillRelease is raised, it triggers the spell effect and a single DamageEnemy call, then clears
 * the flag.
 */
using DG.Tweening;
using UnityEngine;

public class KineticStrike : SkillReleaseState {
	public KineticStrike(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		IsRechargingBP = false;
		Cost = 200;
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
			// All of the effect comes from DamageEnemy with no trait, 1f as the third argument and
			// an empty string, and no tween delay is used.
			m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty, false);
			m_actor.SkillRelease = false;
		}
	}
}
