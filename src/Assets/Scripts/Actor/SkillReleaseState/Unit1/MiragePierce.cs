/*
 * Skill that, after release, fires four delayed hits through a DOTween sequence. Each hit goes to
 * a freshly chosen random actor from GetRandomActor(false) and plays a fire burn effect. Release
 * itself plays no activation effect or sound; everything visible happens in the callbacks. The
 * sequence stays in SkillSequenceList until its fourth callback removes it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MiragePierce : SkillReleaseState
{
	public MiragePierce(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Mirage_Pierce";
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 5f;
		this.IsCloseRange = false;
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
		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(byte.MaxValue, 249, 100, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}
	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			this.m_actor.MotionModifier = 1f;
			this.m_actor.KnockbackModifier = 100f;
			Sequence laserDelay = DOTween.Sequence();
			BattleManager.Instance.SkillSequenceList.Add(laserDelay);
			// The hits land at 1, 1.5, 2 and 2.5 seconds after release.
			laserDelay.AppendInterval(1f);
			laserDelay.AppendCallback(delegate
			{
				// Each callback picks its own target, so one actor can take several of the four
				// hits. A null pick skips only that hit.
				Actor randomActor = this.m_actor.GetRandomActor(false);
				if (randomActor != null)
				{
					randomActor.GetDamage(this.m_actor, 1f, false, true, AttackType.None, true);
					BattleManager.Instance.FireBurnEffect(randomActor);
				}
			});
			laserDelay.AppendInterval(0.5f);
			laserDelay.AppendCallback(delegate
			{
				Actor randomActor = this.m_actor.GetRandomActor(false);
				if (randomActor != null)
				{
					randomActor.GetDamage(this.m_actor, 1f, false, true, AttackType.None, true);
					BattleManager.Instance.FireBurnEffect(randomActor);
				}
			});
			laserDelay.AppendInterval(0.5f);
			laserDelay.AppendCallback(delegate
			{
				Actor randomActor = this.m_actor.GetRandomActor(false);
				if (randomActor != null)
				{
					randomActor.GetDamage(this.m_actor, 1f, false, true, AttackType.None, true);
					BattleManager.Instance.FireBurnEffect(randomActor);
				}
			});
			laserDelay.AppendInterval(0.5f);
			laserDelay.AppendCallback(delegate
			{
				Actor randomActor = this.m_actor.GetRandomActor(false);
				if (randomActor != null)
				{
					randomActor.GetDamage(this.m_actor, 1f, false, true, AttackType.None, true);
					BattleManager.Instance.FireBurnEffect(randomActor);
				}
				// Removal sits only in the last callback, after the fourth hit. The earlier
				// callbacks leave the sequence registered.
				BattleManager.Instance.SkillSequenceList.Remove(laserDelay);
			});
			laserDelay.Play<Sequence>();
			this.m_actor.SkillRelease = false;
		}
	}
}
