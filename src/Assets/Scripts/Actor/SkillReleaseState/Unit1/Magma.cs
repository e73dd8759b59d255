/*
 * Close-range fire skill. At release it picks one random actor from GetRandomActor(false) and
 * marks it with splash and magma effects. After a 0.4 second DOTween delay it deals a Fireball hit
 * and applies Burn. The delay sequence sits in SkillSequenceList until its single callback removes
 * it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Magma : SkillReleaseState
{
	public Magma(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Magma";
		this.IsRechargingBP = false;
		this.Cost = 0;
		this.CastTime = 2f;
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
		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}
	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			this.m_actor.MotionModifier = 2f;
			// The target is fixed here. If it is null, no effect or sound plays, but the sequence
			// still runs and its callback still removes it from the list.
			Actor enemyToDamage = this.m_actor.GetRandomActor(false);
			if (enemyToDamage != null)
			{
				BattleManager.Instance.MarkSplashEffect(enemyToDamage);
				BattleManager.Instance.MagmaEffect(enemyToDamage);
				AudioController.Play("magma");
			}
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			damageDelay.AppendInterval(0.4f);
			damageDelay.AppendCallback(delegate
			{
				if (enemyToDamage != null)
				{
					enemyToDamage.GetDamage(this.m_actor, 1f, false, true, AttackType.Fireball, true);
					// Burn is applied right after the damage in the same callback, so it only
					// reaches a target that was picked at release.
					enemyToDamage.AddOrUpdateTraits(TraitTypes.Burn, 10f, 50, true);
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}
}
