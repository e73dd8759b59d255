/*
 * Defines an overdrive skill state that plays the Skill1 animation, returning the actor to Idle
 * when it ends. On SkillRelease it damages every non-null actor from GetActors(false) in one step,
 * with no delay sequence.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DivineStrike : SkillReleaseState {
	public DivineStrike(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		IsRechargingBP = false;
		Cost = 400;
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
		// Acts once for each raised flag, since clearing SkillRelease stops repeat damage on later
		// Release calls.
		if (m_actor.SkillRelease == true) {
			m_actor.MotionModifier = 1f;
			BattleManager.Instance.SpellActivateEffect(m_actor);
			List<Actor> enemies = m_actor.GetActors(false);
			for (var i = 0; i < enemies.Count; i++) {
				if (enemies[i] != null)
					enemies[i].GetDamage(m_actor, 1f);
			}
			m_actor.SkillRelease = false;
		}
	}
}
