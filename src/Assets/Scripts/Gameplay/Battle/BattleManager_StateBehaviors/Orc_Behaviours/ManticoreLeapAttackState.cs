/*
 * Entered from Preparation when ManticoreLeapState sets it as the follow-up. It plays the Link
 * animation once and then returns to Idle; the per-frame update is empty.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class ManticoreLeapAttackState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ManticoreLeapAttackState(Actor actor) : base(actor)
    {
        StateInitializer = ManticoreLeapAttackInitialize;
        State = ManticoreLeap;
    }

    protected void ManticoreLeapAttackInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link, StateTypes.Idle);
    }

    protected void ManticoreLeap(float deltaTime)
    {
    }
}
