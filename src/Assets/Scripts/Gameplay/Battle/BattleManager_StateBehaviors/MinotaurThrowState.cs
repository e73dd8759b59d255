/*
 * Plays the Link animation once, then returns to Idle; the update is empty.
 * specialAttackLoopCounter is zeroed when the state object is built, not on each entry.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class MinotaurThrowState : BehaviourState
{
    private RGTimer m_attackTimer;

    public MinotaurThrowState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = MinotaurThrowInitialize;
        State = MinotaurThrow;

        m_actor.specialAttackLoopCounter = 0;
    }

    protected void MinotaurThrowInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link, StateTypes.Idle);
    }

    protected void MinotaurThrow(float deltaTime)
    {
    }
}
