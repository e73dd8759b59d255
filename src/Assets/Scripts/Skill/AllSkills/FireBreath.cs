/*
 * Drives a six-hit breath attack on every actor in the caster's GetActors(false) list.
 * ReleaseInitialize plays the Skill1 animation, and its completion returns the caster to Idle.
 * Release is the state's update callback: it does nothing until the actor's SkillRelease flag is
 * set, and it clears the flag afterwards so the attack starts once per release. On release it
 * snapshots the target list and builds a DOTween sequence of timed damage callbacks. That sequence
 * stays registered in the battle manager's SkillSequenceList until its last step removes it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FireBreath : SkillReleaseState
{
	public FireBreath(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Infernal_Breath";
		this.IsRechargingBP = false;
		this.Cost = 5;
		this.CastTime = 0f;
		this.IsCloseRange = false;
		this.IsOverdrive = false;
		this.OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters)
	{
		base.BasicInitialize(Parameters);
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill1, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			this.m_actor.MotionModifier = 0.5f;
			this.m_actor.KnockbackModifier = 100f;
			// The list is captured once here and every callback below reuses it, so actors that
			// appear later are never hit. A destroyed actor fails the Unity truth test and is
			// skipped.
			List<Actor> enemies = this.m_actor.GetActors(false);
			BattleManager.Instance.FireBreathEffect(this.m_actor);
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			AudioController.Play("scorched_fire");
			AudioController.Play("dragon_roar03");
			// Hits land at 0.4, 0.55, 0.75, 0.9, 1.05 and 1.15 seconds after play. Their
			// multipliers are 0.05, 0.1, 0.15, 0.15, 0.2 and 0.35, which add up to 1.0.
			damageDelay.AppendInterval(0.4f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						actor.GetDamage(this.m_actor, 0.05f, false, true, AttackType.Cannon, true);
					}
				}
			});
			damageDelay.AppendInterval(0.15f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						actor.GetDamage(this.m_actor, 0.1f, false, true, AttackType.Cannon, true);
					}
				}
			});
			damageDelay.AppendInterval(0.2f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						actor.GetDamage(this.m_actor, 0.15f, false, true, AttackType.Cannon, true);
					}
				}
			});
			damageDelay.AppendInterval(0.15f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						actor.GetDamage(this.m_actor, 0.15f, false, true, AttackType.Cannon, true);
					}
				}
			});
			damageDelay.AppendInterval(0.15f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						actor.GetDamage(this.m_actor, 0.2f, false, true, AttackType.Cannon, true);
					}
				}
			});
			damageDelay.AppendInterval(0.1f);
			damageDelay.AppendCallback(delegate()
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor)
					{
						this.m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2f, 100, false);
						actor.GetDamage(this.m_actor, 0.35f, false, true, AttackType.Cannon, true);
						// Burn is skipped for a target whose current state is its Block state, but
						// the 0.35 hit above still lands on it.
						if (actor.CurrentState != actor.States[StateTypes.Block])
						{
							actor.AddOrUpdateTraits(TraitTypes.Burn, 5f, 100, true);
						}
					}
				}
				// The sequence is removed in its final step, so the manager's list keeps it only
				// while it still has callbacks to run.
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}
}
