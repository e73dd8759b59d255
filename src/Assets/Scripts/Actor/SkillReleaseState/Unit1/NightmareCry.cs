/*
 * Skill that, on release, plays the spirit wolf sound and the activation and mind's eye effects.
 * It then gives every non-null actor from GetActors(false) the Startled trait, with -2 as the
 * second argument.
 */
using System;
using System.Collections.Generic;

public class NightmareCry : SkillReleaseState
{
	public NightmareCry(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.SkillName = "d_Nightmare_Cry";
		this.State = new Action<float>(this.Release);
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 3f;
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
		// Ghosting is configured at cast start so that it accompanies the Skill1 animation.
		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}
	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			AudioController.Play("spiritwolf");
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			BattleManager.Instance.MindsEyeEffect(this.m_actor, true);
			List<Actor> enemyactors = this.m_actor.GetActors(false);
			// The trait is applied in one pass during the release update. No delay sequence is
			// used, so nothing is added to SkillSequenceList.
			for (int i = 0; i < enemyactors.Count; i++)
			{
				if (enemyactors[i] != null)
				{
					enemyactors[i].AddOrUpdateTraits(TraitTypes.Startled, -2f, 100, true);
				}
			}
			this.m_actor.SkillRelease = false;
		}
	}
}
