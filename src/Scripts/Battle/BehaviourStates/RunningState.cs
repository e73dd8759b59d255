/*
 * Keeps an actor running around a box while this state is active. A timer fires at random
 * intervals, each time choosing a random destination between min and max, with x limited to the
 * actor's side-step range, plus a random easing divider. Each frame moves the actor toward that
 * destination through RGMath.Zeno until it is within 0.1 units, then it waits for the next fire.
 */
using System;
using UnityEngine;

public class RunningState : BehaviourState
{
	RGTimer m_moveTimer;
	Vector3 m_currentDestination;
	float m_currentDivider;
	bool m_onMove;

	Vector3 m_max;
	Vector3 m_min;

	float m_maxDivider;
	float m_minDivider;
	float m_delayMax;
	float m_delayMin;

	public RunningState(Actor actor, Vector3 max, Vector3 min, float maxDivider, float minDivider, float delayMax, float delayMin) : base(actor)
	{
		base.IsRechargingATB = false;

		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.RunningInitialize);
		this.State = new Action<float>(this.Running);

		m_max = max;
		m_min = min;
		m_maxDivider = maxDivider;
		m_minDivider = minDivider;
		m_delayMax = delayMax;
		m_delayMin = delayMin;

		// The timer is fired once in the constructor so a destination exists before the first
		// entry; each fire also rerolls the next interval between delayMin and delayMax.
		m_moveTimer = new RGTimer(UnityEngine.Random.Range(m_delayMin, m_delayMax), new Action(() =>
		{
			m_onMove = true;

			// Adjust based on actor's limit
			m_max.x = actor.SideStepXMax;
			// The x bounds are overwritten from the actor on every fire, so only the y and z of
			// max and min persist.
			m_min.x = actor.SideStepXMin;

			m_currentDestination = RGMath.RandomVector3(m_min, m_max);
			m_currentDivider = UnityEngine.Random.Range(m_minDivider, m_maxDivider);
			m_moveTimer.TimeInterval = UnityEngine.Random.Range(m_delayMin, m_delayMax);
		}));
		m_moveTimer.FireAction.Call();
		m_moveTimer.Start();
	}

	private void RunningInitialize(params object[] Parameters)
	{
		this.m_actor.OnCastReleased.Call();

		// Remove spell effect if existed
		if (this.m_actor.CastVFX != null)
		{
			this.m_actor.CastVFX.SetActive(false);
			this.m_actor.CastVFX = null;
		}

		this.m_actor.SetAnimation(this.m_actor.SpineAnimationList.Run, true);
	}

	private void Running(float deltaTime)
	{
		m_moveTimer.Update(deltaTime);
		if (m_onMove)
		{
			this.m_actor.Position += RGMath.Zeno(this.m_actor.Position, m_currentDestination, m_currentDivider) * Time.deltaTime;
			if (Vector3.Distance(this.m_actor.Position, m_currentDestination) < 0.1f)
			{
				// Movement stops once within 0.1 units; the timer keeps running and picks the next
				// destination.
				m_onMove = false;
			}
		}
	}
}
