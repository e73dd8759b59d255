/*
 * Runs an actor's timed skill-casting phase. CastInitialize sets the cast duration, marks the
 * actor Fragile, shows cast effects and starts a timer. When the timer expires, a close-range
 * actor moves to Preparation and then on to the release state; any other actor goes straight to
 * the release state. Each frame, Cast advances the timer and reports progress unless a Seal trait
 * cuts the cast short.
 */
using System;
using UnityEngine;

public class SkillCastState : BehaviourState
{
	private RGTimer m_castTimer;
	private float m_skillCastTime;
	private float m_defaultCastTime;
	private StateTypes m_releaseState;
	private bool m_pauseOtherActors;

	public bool IsCloseRange;

	public SkillCastState(Actor actor, SkillReleaseState skill, StateTypes releaseState, bool pauseOtherActors = false) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.CastInitialize);
		this.State = new Action<float>(this.Cast);

		base.IsRechargingBP = false;

		m_defaultCastTime = skill.CastTime;
		m_skillCastTime = skill.CastTime;
		this.IsCloseRange = skill.IsCloseRange;
		m_releaseState = releaseState;
		m_pauseOtherActors = pauseOtherActors;
	}

	void CastInitialize(params object[] Parameters)
	{
		if (Parameters.Length > 0)
		{
			// The parameter overwrites the stored default, so it also applies to later entries
			// that pass no parameter; the unboxing cast needs a float.
			m_defaultCastTime = (float)Parameters[0];
		}
		m_skillCastTime = m_defaultCastTime;

		if (m_skillCastTime > 0)
		{
			AudioController.Play("fragile");
			BattleManager.Instance.FragileTraitVFX(m_actor);
			this.m_actor.AddOrUpdateTraits(TraitTypes.Fragile, m_skillCastTime);
		}

		if (this.IsCloseRange)
		{
			(this.m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = m_releaseState;
			m_castTimer = new RGTimer(m_skillCastTime, new Action(() =>
			{
				this.m_actor.SetState(StateTypes.Preparation);
			}), false);
		}
		else
		{
			m_castTimer = new RGTimer(m_skillCastTime, new Action(() =>
			{
				this.m_actor.SetState(m_releaseState);
			}), false);
		}

		if (m_skillCastTime > 0)
		{
			this.m_actor.CastVFX = BattleManager.Instance.SpellCastEffect(this.m_actor, m_skillCastTime);
		}

		this.m_actor.SetAnimation(this.m_actor.SpineAnimationList.SkillCast, true);

        if ((m_actor.BaseStats.CharacterType != CharacterTypes.SquireBoss) &&
			(m_actor.BaseStats.CharacterType != CharacterTypes.GigaGolem) &&
			(m_actor.BaseStats.CharacterType != CharacterTypes.DarkPaladin) &&
			(m_actor.BaseStats.CharacterType != CharacterTypes.IceDragon) &&
			(m_actor.BaseStats.CharacterType != CharacterTypes.Minotaur)
            )
        {
            this.m_actor.BreakPoint = this.m_actor.MaxBreakPoint;
        }
        
		
		// Applied after Fragile and the cast effect got the full time, so Magemind shortens only
		// the timer: a 4s cast fires after 2s.
		if (this.m_actor.Traits.ContainsKey(TraitTypes.Magemind))
		{
			m_skillCastTime = m_defaultCastTime / 2.0f;
		}
		
		m_castTimer.TimeInterval = m_skillCastTime;
		m_castTimer.Start();

		if (m_pauseOtherActors)
		{
			this.m_actor.SkillRelease = true;
		}
		else
		{
			this.m_actor.SkillRelease = false;
		}
		
	}


	void Cast(float deltaTime)
	{
		// Checked every frame before the timer advances, so a Seal gained mid-cast switches to
		// Flinch.
		if (this.m_actor.Traits.ContainsKey(TraitTypes.Seal))
		{
			this.m_actor.sb.ShowText("h_sealed", Color.yellow);
			this.m_actor.SetState(StateTypes.Flinch);
		}
		else
		{
			m_castTimer.Update(deltaTime);
			if (m_skillCastTime > 0 && !m_pauseOtherActors)
			{
				// Progress fraction: with a 2s cast and 0.5s remaining, (2 − 0.5) / 2 = 0.75.
				this.m_actor.OnCast.Call((m_skillCastTime - m_castTimer.TimeRemaining) / m_skillCastTime);
			}
		}
	}

}
