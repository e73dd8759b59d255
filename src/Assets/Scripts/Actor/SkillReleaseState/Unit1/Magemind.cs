/*
 * Support skill that, on release, plays the mind's eye effect. Each non-null actor returned by
 * GetActors(true) then gets the Magemind trait, a concentrate effect and a buff sound.
 */
using System;
using System.Collections.Generic;

public class Magemind : SkillReleaseState
{
	public Magemind(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.SkillName = "d_Meditate";
		this.State = new Action<float>(this.Release);
		this.IsRechargingBP = false;
		this.Cost = 3;
		this.CastTime = 2f;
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
		// Ghosting is set up at cast start, so it shows during the Skill1 animation and not only
		// at release.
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
			List<Actor> actors = this.m_actor.GetActors(true);
			// The buff sound plays once per non-null actor, so several copies overlap when several
			// actors are affected.
			for (int i = 0; i < actors.Count; i++)
			{
				if (actors[i] != null)
				{
					AudioController.Play("generic_buff");
					BattleManager.Instance.ConcentrateEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Magemind, 10f, 100, false);
				}
			}
			this.m_actor.SkillRelease = false;
		}
	}
}
