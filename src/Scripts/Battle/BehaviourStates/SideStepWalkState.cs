/*
 * Moves an actor to a random point inside its side-step area. Entry applies the same Sloth and
 * Stationary checks, samples a destination, chooses walk or dash and loops the front or back
 * side-step animation. m_internalState drives updates: Walk re-aims each frame at a fixed speed,
 * Dash eases in with a minimum speed. Within DELTA_MOVE each switches to a landing step that keeps
 * drifting until the actor is set to Idle.
 */
using System;
using UnityEngine;

public class SideStepWalkState : BehaviourState
{
	const float DELTA_MOVE = 20.0f;

	bool m_isdash;
	bool m_isInFront;

	Vector3 m_moveDestination;
	Vector3 m_direction;

	float m_walkSpeed;
	float m_dashMinimumSpeed;
	float m_dashDivider;

	System.Action<float> m_internalState;

	public SideStepWalkState(Actor actor, float walkSpeed, float dashMinimumSpeed, float dashDivider) : base(actor)
	{
		base.IsRechargingATB = true;
		base.IsReadInput = true;

		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.SideStepInitialize);
		this.State = new Action<float>(this.SideStep);

		m_walkSpeed = walkSpeed;
		m_dashMinimumSpeed = dashMinimumSpeed;
		m_dashDivider = dashDivider;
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

		// Up to 20 samples to find a point at least DELTA_MOVE away; if every sample is closer,
		// the last one is used.
		int limit = 20;
		do
		{
			limit--;
			m_moveDestination = new Vector3(UnityEngine.Random.Range(this.m_actor.SideStepXMin, this.m_actor.SideStepXMax),
											this.m_actor.Position.y,
											UnityEngine.Random.Range(this.m_actor.SideStepZMin, this.m_actor.SideStepZMax));
		}
		while (Vector3.Distance(this.m_actor.Position, m_moveDestination) < DELTA_MOVE && limit > 0);

		m_direction = m_moveDestination - this.m_actor.Position;
		m_direction.Normalize();

		// Dash only when starting outside the x range and farther away than the range is wide:
		// with range 100..200, a start at x=20 that is 150 units away dashes, and any start inside
		// the range walks.
		m_isdash = !(this.m_actor.Position.x >= this.m_actor.SideStepXMin && this.m_actor.Position.x <= this.m_actor.SideStepXMax)
					&& Vector3.Distance(m_moveDestination, this.m_actor.Position) > (this.m_actor.SideStepXMax - this.m_actor.SideStepXMin);

		m_isInFront = this.m_actor.IsPositionInFront(m_moveDestination.x);
		if (m_isInFront)
		{
			this.m_actor.SetAnimation(this.m_actor.SpineAnimationList.SideStepFront, true);
		}
		else
		{
			this.m_actor.SetAnimation(this.m_actor.SpineAnimationList.SideStepBack, true);
		}

		if (m_isdash)
		{	
			// Dash and Walk differ in speed profile and in how Idle is reached.
			m_internalState = new Action<float>(this.Dash);
		}
		else
		{	
			m_internalState = new Action<float>(this.Walk);
		}

	}

	private void SideStep(float deltaTime)
	{
		m_internalState.Call(deltaTime);
	}


	private void Dash(float deltaTime)
	{
		this.m_actor.Position += RGMath.ClampMinimumMagnitude(RGMath.Zeno(this.m_actor.Position, m_moveDestination, m_dashDivider), m_dashMinimumSpeed) * Time.deltaTime;
		// Arrival check uses x and y only, through Vector2.Distance.
		if (Vector2.Distance(m_moveDestination, this.m_actor.Position) < DELTA_MOVE)
		{
			m_internalState = new Action<float>(this.DashLanding);
			// Landing animation plays once and then sets Idle.
			this.m_actor.SetUnloopedAnimation(m_isInFront ? this.m_actor.SpineAnimationList.SideStepFrontToIdle : this.m_actor.SpineAnimationList.SideStepBackToIdle, StateTypes.Idle);
		}
	}
	private void DashLanding(float deltaTime)
	{
		// Drifts at walk speed along the direction computed at entry.
		this.m_actor.Position += m_direction * m_walkSpeed * deltaTime;
	}

	private void Walk(float deltaTime)
	{
		// Re-aimed every frame, so the walk path bends toward the destination if the position is
		// changed elsewhere.
		m_direction = m_moveDestination - this.m_actor.Position;
		m_direction.Normalize();
		this.m_actor.Position += m_direction * m_walkSpeed * deltaTime;
		if (Vector2.Distance(m_moveDestination, this.m_actor.Position) < DELTA_MOVE)
		{
			m_internalState = new Action<float>(this.WalkLanding);
			// Idle is set only after the current walk loop completes, and WalkLanding keeps moving
			// the actor until then.
			this.m_actor.WaitLoopAnimationCompetedAndCall(() => this.m_actor.SetState(StateTypes.Idle));
		}
	}
	private void WalkLanding(float deltaTime)
	{
		this.m_actor.Position += m_direction * m_walkSpeed * deltaTime;
	}
}
