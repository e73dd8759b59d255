/*
 * Marks one random opposing actor and then pushes every other ally into an immediate attack.
 * ReleaseInitialize plays the deathblow effect and marks the target as the cast starts. Release
 * waits for the SkillRelease flag and hands off to AllOutAttack. AllOutAttack queues one callback
 * per ally in a DOTween sequence, which stays in the battle manager's SkillSequenceList until its
 * final callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FocusFire : SkillReleaseState
{
	public FocusFire(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Focus_Fire";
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
		BattleManager.Instance.UseDeathblowEffect(this.m_actor, Vector3.zero);
		AudioController.Play("deathblow_charge");
		List<Actor> actors = this.m_actor.GetActors(false);
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
		// - 1.
		Actor actor = actors[UnityEngine.Random.Range(0, actors.Count)];
		BattleManager.Instance.MarkSplashEffect(actor);
		actor.AddOrUpdateTraits(TraitTypes.Marked, 10f, 100, true);
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill1, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			AudioController.Play("generic_buff");
			this.AllOutAttack();
			this.m_actor.SkillRelease = false;
		}
	}

	public void AllOutAttack()
	{
		List<Actor> allies = this.m_actor.GetActors(true);
		Sequence seq = DOTween.Sequence();
		BattleManager.Instance.SkillSequenceList.Add(seq);
		for (int i = 0; i < allies.Count; i++)
		{
			if (!(allies[i] == this.m_actor))
			{
				// A copy per iteration is needed because the closures would otherwise share the
				// loop variable i and all read its final value, Count.
				int actorIndex = i;
				seq.AppendCallback(delegate()
				{
					// The index and null state are rechecked when the callback runs, since that
					// happens after queuing.
					if (actorIndex < allies.Count && allies[actorIndex] != null)
					{
						allies[actorIndex].BaseStats.CanCombo = true;
						allies[actorIndex].BaseStats.SkillDependencies = 0;
						allies[actorIndex].AddOrUpdateTraits(TraitTypes.Teamworking, 10f, 100, false);
						allies[actorIndex].AddOrUpdateTraits(TraitTypes.Haste, 10f, 100, true);
						allies[actorIndex].CurrentATBPercentage = 300f;
						allies[actorIndex].BasicInput();
					}
				});
			}
		}
		seq.AppendCallback(delegate()
		{
			BattleManager.Instance.SkillSequenceList.Remove(seq);
		});
		seq.Play<Sequence>();
	}
}
