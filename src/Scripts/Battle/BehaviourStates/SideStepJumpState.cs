/*
 * Brings an actor back to a home position with a jump-style side step. Entry falls back to Idle
 * for Stationary actors or for Sloth actors without last stand. Otherwise it targets the fixed
 * position or the centre of the side-step area, holds for a front or back delay and plays the
 * take-off animation. m_internalState drives updates: Dash eases in until within DELTA_MOVE, then
 * DashLanding drifts along the entry direction while the landing animation plays before Idle.
 */
using System;
using UnityEngine;

public class SideStepJumpState : BehaviourState
{
	/// <summary>
	/// Arrival distance for the dash, checked with Vector2.Distance, so only x and y are compared.
	/// </summary>
	public const float DELTA_MOVE = 20.0f;
	const float MINIMUM_SIDE_STEP_X_DISTANCE = 35.0f;

	bool m_isInFront;

	Vector3 m_moveDestination;
	Vector3 m_direction;

	float m_dashMinimumSpeed;
	float m_dashDivider;
	float m_moveFrontDelay;
	float m_moveBackDelay;
	float m_moveFrontLandingSpeed;
	float m_moveBackLandingSpeed;

	System.Action<float> m_internalState;

	public SideStepJumpState(Actor actor, float dashMinimumSpeed, 
		float dashDivider, 
		float moveFrontDelay, 
		float moveBackDelay, 
		float frontLandingSpeed, 
		float backLandingSpeed) : base(actor)
	{
		base.IsRechargingATB = true;
		base.IsReadInput = true;

		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.SideStepInitialize);
		this.State = new Action<float>(this.SideStep);

		m_dashMinimumSpeed = dashMinimumSpeed;
		m_dashDivider = dashDivider;
		m_moveFrontDelay = moveFrontDelay;
		m_moveBackDelay = moveBackDelay;
		m_moveFrontLandingSpeed = frontLandingSpeed;
		m_moveBackLandingSpeed = backLandingSpeed;
	}

	private void SideStepInitialize(params object[] Parameters)
	{
		if (this.m_actor.Traits.ContainsKey(TraitTypes.Sloth))
		{
			if (!BattleManager.Instance.CheckLastStand(this.m_actor.IsEnemy))
			{
				m_actor.SetState(StateTypes.Idle);
				return;
			}
		}
		else if (this.m_actor.Traits.ContainsKey(TraitTypes.Stationary))
		{
			m_actor.SetState(StateTypes.Idle);
			return;
		}

		if (this.m_actor.IsPositionFixed)
		{
			m_moveDestination = this.m_actor.FixedPosition;
			// A fixed-position actor gains Stationary and Heavy, so later entries without Sloth
			// return to Idle at the Stationary check.
			this.m_actor.AddOrUpdateTraits(TraitTypes.Stationary, -1f, 100, false);
			this.m_actor.AddOrUpdateTraits(TraitTypes.Heavy, -1f, 100, false);
		}
		else
		{
			// Centre of the area at the current height: x range 100..200 and z range 0..40 give
			// (150, y, 20).
			m_moveDestination = new Vector3((this.m_actor.SideStepXMin + this.m_actor.SideStepXMax) / 2.0f,
				this.m_actor.Position.y,
				(this.m_actor.SideStepZMin + this.m_actor.SideStepZMax) / 2.0f);
		}

		// Computed once at entry and reused unchanged for the landing drift.
		m_direction = m_moveDestination - this.m_actor.Position;
		m_direction.Normalize();

		// Front or back picks both the hold delay and the animation pair below.
		m_isInFront = this.m_actor.IsPositionInFront(m_moveDestination.x);

		// Prep frame delay
		this.m_actor.HoldState(m_isInFront ? m_moveFrontDelay : m_moveBackDelay);

		// Prep animation
		this.m_actor.SetUnloopedAnimation(m_isInFront ? this.m_actor.SpineAnimationList.IdleToSideStepFront : this.m_actor.SpineAnimationList.IdleToSideStepBack,
            m_isInFront ? this.m_actor.SpineAnimationList.SideStepFront : this.m_actor.SpineAnimationList.SideStepBack);

		// Dash in
		m_internalState = new Action<float>(this.Dash);
	}

	private void SideStep(float deltaTime)
	{
		m_internalState.Call(deltaTime);
	}

	private void Dash(float deltaTime)
	{
		// The Zeno step is clamped to a minimum magnitude of m_dashMinimumSpeed before scaling by
		// deltaTime.
		this.m_actor.Position += RGMath.ClampMinimumMagnitude(RGMath.Zeno(this.m_actor.Position, m_moveDestination, m_dashDivider), m_dashMinimumSpeed) * deltaTime;
		if (Vector2.Distance(m_moveDestination, this.m_actor.Position) < DELTA_MOVE)
		{
			m_internalState = new Action<float>(this.DashLanding);
			// Plays the landing animation once, then sets Idle; DashLanding keeps moving the actor
			// until then.
			this.m_actor.SetUnloopedAnimation(m_isInFront ? this.m_actor.SpineAnimationList.SideStepFrontToIdle : this.m_actor.SpineAnimationList.SideStepBackToIdle, StateTypes.Idle);
		}
	}
	private void DashLanding(float deltaTime)
	{
		// Landing speed depends on whether the jump went to the front or the back.
		this.m_actor.Position += m_direction * (m_isInFront ? m_moveFrontLandingSpeed : m_moveBackLandingSpeed) * deltaTime;
	}
}
