/*
 * Launches a skill made of two projectiles. ReleaseInitialize plays Skill1, returns the caster to
 * Idle when it ends, and turns on ghosting with colour (255, 0, 0, 0). Release waits for the
 * SkillRelease flag, then sets the motion and knockback modifiers, gives the caster a Coatburn
 * trait and spawns firebullet02c and firebullet02d. It clears the flag so this happens once per
 * release.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FireTwister : SkillReleaseState
{
	public FireTwister(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Phoenix_Arc";
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 2.3f;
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
		this.m_actor.GhostingEffect.color = new Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			this.m_actor.MotionModifier = 1.5f;
			this.m_actor.KnockbackModifier = 75f;
			this.m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, -2f, 100, true);
			// Only the first projectile gets the "stop" argument; the second gets an empty string.
			BattleManager.NewProjectile(ProjectileType.firebullet02c, this.m_actor, "stop", 0f, 0f);
			BattleManager.NewProjectile(ProjectileType.firebullet02d, this.m_actor, string.Empty, 0f, 0f);
			AudioController.Play("scorch");
			this.m_actor.SkillRelease = false;
		}
	}
}
