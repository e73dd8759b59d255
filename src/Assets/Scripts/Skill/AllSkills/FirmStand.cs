/*
 * Self-buff skill. ReleaseInitialize plays the Skill2 animation, returns to Idle at its end and
 * enables ghosting. Release waits for the SkillRelease flag, shows the spell activation effect and
 * gives the caster a Steadfast trait with arguments 10 and 100. It then clears the flag, so the
 * buff is applied once per release.
 */
using System;
using UnityEngine;

public class FirmStand : SkillReleaseState
{
	public FirmStand(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.IsOverdrive = false;
		this.OverdriveType = type;
	}

	protected override void ReleaseInitialize(params object[] Parameters)
	{
		base.BasicInitialize(Parameters);
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill2, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			this.m_actor.AddOrUpdateTraits(TraitTypes.Steadfast, 10f, 100, true);
			this.m_actor.SkillRelease = false;
		}
	}
}
