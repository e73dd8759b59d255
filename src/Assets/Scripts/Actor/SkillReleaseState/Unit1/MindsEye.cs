/*
 * Skill that acts on release, all in the same update with no delay sequence. Each non-null actor
 * from GetActors(true) gets the Focused trait. Each non-null actor from GetActors(false) gets the
 * Slow trait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MindsEye : SkillReleaseState
{
	public MindsEye(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.SkillName = "d_Third_Eye";
		this.State = new Action<float>(this.Release);
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 1.5f;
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
		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(byte.MaxValue, 0, 0, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
	}
	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			BattleManager.Instance.MindsEyeEffect(this.m_actor, true);
			// The two groups are fetched separately: true for the actors receiving Focused, false
			// for those receiving Slow. An empty list just skips its loop.
			List<Actor> actors = this.m_actor.GetActors(true);
			for (int i = 0; i < actors.Count; i++)
			{
				if (actors[i] != null)
				{
					actors[i].AddOrUpdateTraits(TraitTypes.Focused, 10f, 100, true);
				}
			}
			List<Actor> enemyactors = this.m_actor.GetActors(false);
			for (int j = 0; j < enemyactors.Count; j++)
			{
				if (enemyactors[j] != null)
				{
					enemyactors[j].AddOrUpdateTraits(TraitTypes.Slow, 10f, 50, true);
				}
			}
			// Every trait change happens before the flag is cleared, so a second update in the
			// same release cannot apply them twice.
			this.m_actor.SkillRelease = false;
		}
	}
}
