/*
 * Base for skill release states: it holds the skill's name, cast time, cost, range and overdrive
 * settings, which cast states read, and leaves ReleaseInitialize and Release empty for subclasses.
 * BasicInitialize is the shared entry step: it shows the skill name, releases the cast, pays with
 * overdrive or 100 ATB, and, when the caster is the ally leader, gives allies bonuses based on
 * their traits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillReleaseState : BehaviourState
{

	public string SkillName;
	public float CastTime;
	public int Cost;
	public bool IsCloseRange;
	public bool IsOverdrive;
	public OverdriveAlligntment OverdriveType;

	public SkillReleaseState(Actor actor) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
	}

	public virtual bool IsUsable
	{
		get
		{
			// Always true at this level; subclasses may override it to gate use.
			return true;
		}
	}

	protected virtual void ReleaseInitialize(params object[] Parameters)
	{
	}

	protected virtual void Release(float deltaTime)
	{
	}

    protected void BasicInitialize(params object[] Parameters)
	{
		// An optional first parameter overrides SkillName before it is shown.
		if (Parameters.Length > 0)
		{
			this.SkillName = (string)Parameters[0];
		}

		BattleManager.Instance.ShowSkillName(SkillName, this.m_actor.IsEnemy);
		this.m_actor.OnCastReleased.Call();

		if (IsOverdrive)
		{
			BattleManager.Instance.UseOverdrive(this.OverdriveType);
		}
		else
		{
			// Overdrive skills cost overdrive instead of ATB.
			this.m_actor.CurrentATBPercentage -= 100f;
		}

		if (this.m_actor == BattleManager.Instance.AllyLeader)
		{
			Debug.Log("Is ally leader");
			List<Actor> allies = this.m_actor.GetActors(true);

			for (int i = 0; i < allies.Count; i++)
			{	
				if (allies[i].Traits.ContainsKey(TraitTypes.MagicSynergy) && allies[i] != null)
				{
					// MagicSynergy sets ATB to 300, shown as full AP.
					allies[i].CurrentATBPercentage = 300f;
					allies[i].sb.ShowText("h_fullAP", Color.white);
				}

				if (allies[i].Traits.ContainsKey(TraitTypes.MagicShield) && allies[i] != null)
				{
					// Each remaining Magic trait grants one buff: Shield 12, Frenzy and Fierce -2,
					// Charged 4, Regen 8 as the second argument.
					allies[i].AddOrUpdateTraits(TraitTypes.Shield, 12);
				}

				if (allies[i].Traits.ContainsKey(TraitTypes.MagicDeathblow) && allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Frenzy, -2.0f, 100, true);
				}

				if (allies[i].Traits.ContainsKey(TraitTypes.MagicCritical) && allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Fierce, -2.0f, 100, true);
				}

				if (allies[i].Traits.ContainsKey(TraitTypes.MagicCharged) && allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Charged, 4, 100, true);
				}

				if (allies[i].Traits.ContainsKey(TraitTypes.MagicRegen) && allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Regen, 8, 100, true); 
				}
			}
		}
		
	}
}
