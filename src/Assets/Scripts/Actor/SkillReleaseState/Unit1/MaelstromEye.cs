/*
 * Skill state that, once SkillRelease is set, picks the rear opposing actor and lands four timed
 * Sword hits on it through a DOTween sequence. What the fourth hit does depends on whether the
 * target carries a debuff. The sequence stays registered in BattleManager's SkillSequenceList
 * while it runs, and its final callback removes it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MaelstromEye : SkillReleaseState
{
	public MaelstromEye(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Maelstrom_Eye";
		this.IsRechargingBP = false;
		this.Cost = 5;
		this.CastTime = 3.5f;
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
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			this.m_actor.MotionModifier = 1.75f;
			this.m_actor.KnockbackModifier = 100f;
			// The target is chosen once here and captured by every callback, so all four hits land
			// on the same actor. If it is null, only the effects and sounds play.
			Actor enemyToHit = this.m_actor.GetRearActor(false, false);
			if (enemyToHit != null)
			{
				BattleManager.Instance.TorrentEffect(enemyToHit);
			}
			AudioController.Play("whirlpool");
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			// Cumulative timing: the hits land at 0.25, 0.45, 0.7 and 0.9 seconds after release.
			damageDelay.AppendInterval(0.25f);
			damageDelay.AppendCallback(delegate
			{
				if (enemyToHit != null)
				{
					enemyToHit.GetDamage(this.m_actor, 0.25f, false, true, AttackType.Sword, true);
				}
			});
			damageDelay.AppendInterval(0.2f);
			damageDelay.AppendCallback(delegate
			{
				if (enemyToHit != null)
				{
					enemyToHit.GetDamage(this.m_actor, 0.35f, false, true, AttackType.Sword, true);
				}
			});
			damageDelay.AppendInterval(0.25f);
			damageDelay.AppendCallback(delegate
			{
				if (enemyToHit != null)
				{
					enemyToHit.GetDamage(this.m_actor, 0.45f, false, true, AttackType.Sword, true);
				}
			});
			damageDelay.AppendInterval(0.2f);
			damageDelay.AppendCallback(delegate
			{
				if (enemyToHit != null)
				{
					// A debuffed target takes a Lightning hit with 0.65. Otherwise the caster, not
					// the target, gains Coatslow and CoatCripple, and the target takes a 0.25
					// Sword hit.
					if (enemyToHit.HasDebuff)
					{
						enemyToHit.GetDamage(this.m_actor, 0.65f, false, true, AttackType.Lightning, true);
					}
					else
					{
						this.m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2f, 100, false);
						this.m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2f, 100, false);
						enemyToHit.GetDamage(this.m_actor, 0.25f, false, true, AttackType.Sword, true);
					}
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}
}
