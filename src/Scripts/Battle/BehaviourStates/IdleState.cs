/*
 * Resting state that recharges ATB and reads input. On entry it releases any cast, makes the actor
 * cancellable, loops the idle animation and flags the AI for reset. During the engage phase each
 * frame either starts one side-step correction when the actor is outside its side-step area, or
 * marks it ready once inside.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class IdleState : BehaviourState
{
	RGTimer m_idleTimer;

	bool m_forceSideStep;

	public IdleState(Actor actor) : base(actor)
    {
		base.IsRechargingATB = true;
		base.IsReadInput = true;

		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.IdleInitialize);
		this.State = new Action<float>(this.Idle);
	}

	private void IdleInitialize(params object[] Parameters)
	{
		this.m_actor.OnCastReleased.Call();

		this.m_actor.Cancellable = true;
		this.m_actor.ComboInput = false;

		this.m_actor.SetAnimation(this.m_actor.SpineAnimationList.Idle, true);
		m_forceSideStep = false;
		
		this.m_actor.AIReset = true;
	}

	private void Idle(float deltaTime)
	{
		if (this.m_actor != null && StageManager.CurrentState.Equals(StageState.EngageBattle))
		{
			if (!this.m_actor.IsInSideStepArea())
			{
				if (!m_forceSideStep && !m_actor.Traits.ContainsKey(TraitTypes.Paralysis) && !m_actor.Traits.ContainsKey(TraitTypes.Petrified))
				{
					// Set before the coroutine starts so it is launched once per idle entry;
					// paralysed or petrified actors are never moved.
					m_forceSideStep = true;
					m_actor.StartCoroutine("CheckPositionBeforeSideStep");
				}
			}
			else if (!this.m_actor.isReady)
			{
				this.m_actor.isReady = true;
			}
		}
	}
}
