/*
 * Ice strike on the frontmost opposing actor, with damage that depends on the caster's remaining
 * health. ReleaseInitialize plays Skill1 and enables ghosting. Release, once SkillRelease is set,
 * shows the effects, gives the caster a Coatslow trait, deals the hit immediately and clears the
 * flag.
 */
using System;
using UnityEngine;

public class GlacierEdge : SkillReleaseState
{
	public GlacierEdge(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_Glacier_Edge";
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 1f;
		this.IsCloseRange = true;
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
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			this.m_actor.MotionModifier = 1.25f;
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			Actor enemy1 = this.m_actor.GetFrontmostActor(false);
			if (enemy1 != null)
			{
				BattleManager.Instance.GlacierEdgeEffect(enemy1);
			}
			// Below 20% health the hit uses a 1.5 multiplier and sets the first flag to true. At
			// 0.15 this branch runs, while exactly 0.2 falls to the 1.0 branch. Both branches
			// apply the same trait and sound.
			if (this.m_actor.HealthPercentage < 0.2f)
			{
				this.m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2f, 100, false);
				AudioController.Play("ice");
				if (enemy1 != null)
				{
					enemy1.GetDamage(this.m_actor, 1.5f, true, false, AttackType.Ice, true);
				}
			}
			else
			{
				this.m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2f, 100, false);
				AudioController.Play("ice");
				if (enemy1 != null)
				{
					enemy1.GetDamage(this.m_actor, 1f, false, false, AttackType.Ice, true);
				}
			}
			this.m_actor.SkillRelease = false;
		}
	}
}
