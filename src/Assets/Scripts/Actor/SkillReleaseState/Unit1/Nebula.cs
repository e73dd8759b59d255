/*
 * Area Dark skill. At release it fetches the GetActors(false) list once, plays the nebula effect,
 * and queues four waves of Dark hits on every non-null actor in that list through a DOTween
 * sequence. The last wave also applies Cripple, Slow and Defenseless to any hit actor that has a
 * buff. The camera shake starts at release, not when the hits land.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

public class Nebula : SkillReleaseState
{
	public Nebula(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Twilight_Mantra";
		this.IsRechargingBP = false;
		this.Cost = 5;
		this.CastTime = 5f;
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
			this.m_actor.MotionModifier = 2f;
			this.m_actor.KnockbackModifier = 100f;
			// The list is captured by all callbacks, so actors that appear after release are not
			// hit. An empty list turns every wave into a no-op.
			List<Actor> enemies = this.m_actor.GetActors(false);
			BattleManager.Instance.NebulaEffect(this.m_actor, false);
			AudioController.Play("nebula");
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			// The zero interval keeps the first wave on the sequence's timeline. Waves land at 0,
			// 0.2, 0.5 and 0.7 seconds, with values 0.05, 0.1, 0.15 and 0.35.
			damageDelay.AppendInterval(0f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						actor.GetDamage(this.m_actor, 0.05f, false, true, AttackType.Dark, true);
					}
				}
			});
			damageDelay.AppendInterval(0.2f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						actor.GetDamage(this.m_actor, 0.1f, false, true, AttackType.Dark, true);
					}
				}
			});
			damageDelay.AppendInterval(0.3f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						actor.GetDamage(this.m_actor, 0.15f, false, true, AttackType.Dark, true);
					}
				}
			});
			damageDelay.AppendInterval(0.2f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						actor.GetDamage(this.m_actor, 0.35f, false, true, AttackType.Dark, true);
						// The buff check runs after the final hit on the same actor, so only this
						// last wave can apply the three traits.
						if (actor.HasBuff)
						{
							actor.AddOrUpdateTraits(TraitTypes.Cripple, 10f, 100, true);
							actor.AddOrUpdateTraits(TraitTypes.Slow, 10f, 100, true);
							actor.AddOrUpdateTraits(TraitTypes.Defenseless, 10f, 100, true);
						}
					}
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play<Sequence>();
			CameraShake.instance.ForceShake(1f, 3f);
			this.m_actor.SkillRelease = false;
		}
	}
}
