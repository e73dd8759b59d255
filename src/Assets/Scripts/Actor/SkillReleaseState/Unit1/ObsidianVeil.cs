/*
 * Long-cast Dark skill. At release it plays the unblockable activation effect, captures the
 * GetActors(false) list, and runs five timed waves on that list through a DOTween sequence. The
 * first four waves deal small Dark hits, each preceded by refreshing the caster's Unblockable
 * trait. The fifth wave removes half of each target's current health directly instead of through
 * GetDamage. The sequence leaves SkillSequenceList in its final callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ObsidianVeil : SkillReleaseState
{
	public ObsidianVeil(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Obsidian_Veil";
		this.IsRechargingBP = false;
		this.Cost = 5;
		this.CastTime = 6f;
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
			BattleManager.Instance.SpellUnblockableActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			this.m_actor.MotionModifier = 0.25f;
			this.m_actor.KnockbackModifier = 25f;
			List<Actor> enemies = this.m_actor.GetActors(false);
			BattleManager.Instance.ObsidianVeilEffect(this.m_actor, false);
			AudioController.Play("obsidianveil");
			Sequence damageDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			// Waves land at 0, 0.2, 0.5, 0.7 and 2.45 seconds after release.
			damageDelay.AppendInterval(0f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						// Unblockable is re-added before each non-null target's hit, so the caster
						// carries it whenever a hit is dealt, even when there are several targets.
						this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
						actor.GetDamage(this.m_actor, 0.25f, false, true, AttackType.Dark, true);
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
						this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
						actor.GetDamage(this.m_actor, 0.125f, false, true, AttackType.Dark, true);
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
						this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
						actor.GetDamage(this.m_actor, 0.125f, false, true, AttackType.Dark, true);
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
						this.m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f, 100, false);
						actor.GetDamage(this.m_actor, 0.2f, false, true, AttackType.Dark, true);
					}
				}
			});
			damageDelay.AppendInterval(1.75f);
			damageDelay.AppendCallback(delegate
			{
				for (int i = 0; i < enemies.Count; i++)
				{
					Actor actor = enemies[i];
					if (actor != null)
					{
						// Half of current health, floored. Health 101 loses 50 and is left with
						// 51. Health 1 loses 0, so this wave alone never takes an actor from 1 to
						// 0.
						int num = Mathf.FloorToInt(actor.Health * 0.5f);
						actor.Health -= num;
						// Writing Health directly skips GetDamage, so the Dark damage effect and
						// sound are played by hand for each target.
						BattleManager.Instance.DamageEffect(actor, AttackType.Dark);
						AudioController.Play("darkmagic");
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
