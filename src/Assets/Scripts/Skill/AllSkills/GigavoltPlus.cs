/*
 * Lightning strike whose strength follows the battle manager's SuperAttackHitRequirement.
 * ReleaseInitialize resets paralysis time and chance to their base values, then raises them when
 * the requirement is 6 or 7. Release strikes the frontmost opposing actor after one second with a
 * 2.0 multiplier. The same hit tries to paralyse the target using the stored time and chance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CassandraJudgment : SkillReleaseState
{
	public CassandraJudgment(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_CassandraJudgmentFull";
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 0f;
		this.IsCloseRange = true;
		this.IsOverdrive = false;
		this.OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters)
	{
		base.BasicInitialize(Parameters);
		// These are reset on every cast so a raised value from an earlier cast does not carry
		// over. Any requirement other than 6 or 7 keeps 2 seconds and 20, and leaves
		// DeathblowRankModifier and SkillName as they are.
		this.paralysisTime = 2f;
		this.paralysisChance = 20;
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill3, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
		this.m_actor.GhostingEffect.color = new Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
		if (BattleManager.Instance.SuperAttackHitRequirement == 6)
		{
			this.m_actor.DeathblowRankModifier = 1.5f;
			this.paralysisTime = 3f;
			this.paralysisChance = 35;
			this.SkillName = "d_CassandraJudgment+";
		}
		if (BattleManager.Instance.SuperAttackHitRequirement == 7)
		{
			this.m_actor.DeathblowRankModifier = 2.25f;
			this.paralysisTime = 4f;
			this.paralysisChance = 45;
			this.SkillName = "d_CassandraJudgment++";
		}
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			Actor enemyToDamage = this.m_actor.GetFrontmostActor(false);
			this.m_actor.MotionModifier = 1f;
			if (enemyToDamage != null)
			{
				BattleManager.Instance.GigavoltEffect(enemyToDamage);
			}
			AudioController.Play("gigavolt");
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			damageDelay.AppendInterval(1f);
			damageDelay.AppendCallback(delegate()
			{
				this.m_actor.MotionModifier = 1.25f;
				this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
				this.m_actor.AddOrUpdateTraits(TraitTypes.Coatparalysis, -2f, 100, false);
				if (enemyToDamage != null)
				{
					enemyToDamage.GetDamage(this.m_actor, 2f, true, true, AttackType.Lightning, true);
					// The time and chance set in ReleaseInitialize are the second and third
					// arguments. At requirement 7, for example, this passes 4 and 45.
					enemyToDamage.AddOrUpdateTraits(TraitTypes.Paralysis, this.paralysisTime, this.paralysisChance, true);
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}

	/// <summary>
	/// Paralysis duration handed to the target's trait: 2, 3 or 4 depending on the requirement.
	/// </summary>
	private float paralysisTime;

	/// <summary>
	/// Paralysis chance handed to the same call: 20, 35 or 45.
	/// </summary>
	private int paralysisChance;
}
