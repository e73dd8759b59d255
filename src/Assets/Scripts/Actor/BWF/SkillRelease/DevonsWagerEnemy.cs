/*
 * Defines an overdrive skill state that, once the actor's SkillRelease flag is raised, plays its
 * cast effects and rolls a number from 0 to 99 to pick one of four outcomes. The constructor wires
 * ReleaseInitialize and Release into the base state and sets the cost and flags. ReleaseInitialize
 * starts the Skill3 animation with ghosting on. Each outcome is applied after a one-second DOTween
 * delay, and the sequence stays in BattleManager's SkillSequenceList from creation until its own
 * final callback removes it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DevonsWagerEnemy : SkillReleaseState {
	public DevonsWagerEnemy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
		StateInitializer = ReleaseInitialize;
		State = Release;

		SkillName = "d_DevonsWager";
		IsRechargingBP = false;
		Cost = 100;
		CastTime = 0f;
		IsCloseRange = false;

		IsOverdrive = true;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters) {
		BasicInitialize(Parameters);

		// When the unlooped Skill3 animation finishes, the callback returns the actor to Idle, so
		// the state ends with the animation and not on a timer.
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => {
			m_actor.SetState(StateTypes.Idle);
		});

		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime) {
		// Release is called with deltaTime, but work happens only while SkillRelease is true. The
		// flag is cleared at the end so the effects and the roll run once for each raise.
		if (m_actor.SkillRelease) {
			m_actor.MotionModifier = 2.5f;
			m_actor.KnockbackModifier = 250f;
			BattleManager.Instance.SpellActivateEffect(m_actor);
			if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Princess)
			{
				AudioController.Play("princess_devonswager");
			}
			AudioController.Play("spell_charge01");
			// Captured by the fallback branch's delayed callback, which picks one entry at random
			// for each actor.
			List<TraitTypes> possibleTraits = new List<TraitTypes>{
				TraitTypes.Venom, TraitTypes.Slow, TraitTypes.Weak, TraitTypes.Paralysis, TraitTypes.Startled
			};
			BattleManager.Instance.MiasmaEffect(m_actor, false);
			AudioController.Play("miasma01");

			// Random.Range with ints excludes the upper bound, so randnum is 0 to 99. Values 95-99
			// heal, 90-94 shield, and 85-89 grant Focused and Charged, each a 5 in 100 chance.
			// Values 0-84 fall through to the fallback.
			int randnum = Random.Range(0, 100);
			Sequence skillDelaySequence = DOTween.Sequence();
			// Added before any delay so the pending sequence is tracked, and every branch's
			// callback removes it as its last step.
			BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);

			if (randnum >= 95)
			{
				AudioController.Play("devoncurse");
				skillDelaySequence.AppendInterval(1f).AppendCallback(() =>
				{
					AudioController.Play("heal01");
					List<Actor> AlliedActorList = m_actor.GetActors(false);
					for (int i = 0; i < AlliedActorList.Count; i++)
					{
						if (AlliedActorList[i] != null)
						{
							// The heal is 35% of MaxHealth truncated to int. For example,
							// MaxHealth 1000 gives HealAmount 350, which is stored on sb and added
							// to Health.
							AlliedActorList[i].sb.HealAmount = (int)(AlliedActorList[i].MaxHealth * 0.35f);
							AlliedActorList[i].Health += AlliedActorList[i].sb.HealAmount;
							AlliedActorList[i].AddOrUpdateTraits(TraitTypes.Regen, 5f, 100);
							BattleManager.Instance.HealEffect(AlliedActorList[i]);
						}
					}
					BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
				});
			}
			else if (randnum >= 90)
			{
				AudioController.Play("devoncurse");
				skillDelaySequence.AppendInterval(1f).AppendCallback(() =>
				{
					AudioController.Play("shield01");
					List<Actor> AlliedActorList = m_actor.GetActors(false);
					for (int i = 0; i < AlliedActorList.Count; i++)
					{
						if (AlliedActorList[i] != null)
						{
							AlliedActorList[i].AddOrUpdateTraits(TraitTypes.Shield, 10f, 100);
						}
					}
					BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
				});
			}
			else if (randnum >= 85)
			{
				AudioController.Play("devoncurse");
				skillDelaySequence.AppendInterval(1f).AppendCallback(() =>
				{
					AudioController.Play("attackbuff02");
					// Unlike the heal and shield branches, this one takes its list from
					// GetActors(true).
					List<Actor> AlliedActorList = m_actor.GetActors(true);
					for (int i = 0; i < AlliedActorList.Count; i++)
					{
						if (AlliedActorList[i] != null)
						{
							AlliedActorList[i].AddOrUpdateTraits(TraitTypes.Focused, 5f, 100);
							AlliedActorList[i].AddOrUpdateTraits(TraitTypes.Charged, 5f, 100);
						}
					}
					BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
				});
			}
			else
			{
				skillDelaySequence.AppendInterval(1f).AppendCallback(() =>
				{
					List<Actor> EnemyActorList = m_actor.GetActors(false);
					for (int i = 0; i < EnemyActorList.Count; i++)
					{
						if (EnemyActorList[i] != null)
						{
							// Targets that already carry a debuff take dark damage, and the others
							// get one random trait from possibleTraits instead, so each actor gets
							// only one of the two.
							if (EnemyActorList[i].HasDebuff)
							{
								EnemyActorList[i].GetDamage(EnemyActorList[i], 3f, true, true, AttackType.Dark);
							}
							else
							{
								EnemyActorList[i].AddOrUpdateTraits(possibleTraits[Random.Range(0, possibleTraits.Count)], 10f, 100);
							}
						}
					}
					// randnum is captured from the roll, so values 0-14 (15 of the 85 fallback
					// values) also grant Lifesteal to the GetActors(true) list.
					if (randnum < 15)
					{
						List<Actor> AlliedActorList = m_actor.GetActors(true);
						for (int i = 0; i < AlliedActorList.Count; i++)
						{
							if (AlliedActorList[i] != null)
							{
								AlliedActorList[i].AddOrUpdateTraits(TraitTypes.Lifesteal, 10f, 100);
							}
						}
					}
					BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
				});
			}
			// The flag below is cleared at once, not when the callback fires, so the outcome still
			// lands a second after this call.
			skillDelaySequence.Play();
			m_actor.SkillRelease = false;
		}
	}
}
