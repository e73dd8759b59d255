/*
 * Overdrive skill costing 80 that sets the caster's health to zero and delivers one heavy hit.
 * ReleaseInitialize plays Skill3, returns to Idle at its end and enables ghosting. Release, once
 * SkillRelease is set, plays the self effect immediately and waits 1.5 seconds. It then strikes
 * the frontmost opposing actor with a 3.0 multiplier and shakes the camera.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GateToElysia : SkillReleaseState
{
	public GateToElysia(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Gate_to_Elysia";
		this.IsRechargingBP = false;
		this.Cost = 80;
		this.CastTime = 4f;
		this.IsCloseRange = false;
		this.IsOverdrive = true;
		this.OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters)
	{
		base.BasicInitialize(Parameters);
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill3, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
		this.m_actor.GhostingEffect.color = new Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			this.m_actor.MotionModifier = 3f;
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			Sequence animeDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(animeDelay);
			animeDelay.AppendCallback(delegate()
			{
				BattleManager.Instance.GateToElysiaSelfEffect(this.m_actor);
				AudioController.Play("soul_charge01");
			});
			animeDelay.AppendInterval(1.5f);
			animeDelay.AppendCallback(delegate()
			{
				// The target is looked up when the hit fires, not at release, so it is whoever is
				// frontmost 1.5 seconds later. If there is none, only the sound, shake and cleanup
				// run.
				Actor targetActor = this.m_actor.GetFrontmostActor(false);
				if (targetActor != null)
				{
					BattleManager.Instance.GateToElysiaTargetEffect(targetActor);
					targetActor.GetDamage(this.m_actor, 3f, true, true, AttackType.None, true);
				}
				AudioController.Play("hit_magic01");
				CameraShake.instance.ForceShake(0f, 3f);
				BattleManager.Instance.SkillSequenceList.Remove(animeDelay);
			});
			animeDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
			// Health drops to zero right after the sequence is scheduled, before the hit lands.
			// The callbacks still use this actor as the damage source.
			this.m_actor.Health = 0;
		}
	}
}
