/*
 * Zero-cost dark strike on a random opposing actor after a 1.35 second delay. ReleaseInitialize
 * plays Skill3 and enables ghosting. Release, once SkillRelease is set, shows the unblockable
 * activation and marks the target. It then schedules the hit in a DOTween sequence, kept in the
 * battle manager's SkillSequenceList until its callback removes it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Gloom : SkillReleaseState
{
	public Gloom(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_UmbraJudgmentFull";
		this.IsRechargingBP = false;
		this.Cost = 0;
		this.CastTime = 4f;
		this.IsCloseRange = true;
		this.IsOverdrive = false;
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
			BattleManager.Instance.SpellUnblockableActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			this.m_actor.MotionModifier = 1.5f;
			// The target is picked once at release and captured by the callback, so the delayed
			// hit goes to the same actor. When it is null, the effects and damage are skipped, but
			// the caster's Unblockable trait and the cleanup still run.
			Actor enemyToDamage = this.m_actor.GetRandomActor(false);
			if (enemyToDamage != null)
			{
				BattleManager.Instance.MarkSplashEffect(enemyToDamage);
				BattleManager.Instance.GloomEffect(enemyToDamage);
				AudioController.Play("gloom");
			}
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			damageDelay.AppendInterval(1.35f);
			damageDelay.AppendCallback(delegate()
			{
				this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
				if (enemyToDamage != null)
				{
					enemyToDamage.GetDamage(this.m_actor, 1f, false, true, AttackType.Dark, true);
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}
}
