/*
 * Projectile skill. ReleaseInitialize plays Skill1, returns to Idle at its end and enables
 * ghosting. Release, once the SkillRelease flag is set, sets the motion modifier to 1, plays the
 * sound and spawns one gladius01 projectile. It then clears the flag, so one projectile is fired
 * per release, and this class itself deals no damage.
 */
using System;
using UnityEngine;

public class Gladius : SkillReleaseState
{
	public Gladius(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Assassins_Dagger";
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 0f;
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
			this.m_actor.MotionModifier = 1f;
			AudioController.Play("headhunter");
			BattleManager.NewProjectile(ProjectileType.gladius01, this.m_actor, string.Empty, 0f, 0f);
			this.m_actor.SkillRelease = false;
		}
	}
}
