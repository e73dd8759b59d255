/*
 * Plays the skill-cast animation once, and when it ends switches to the Preparation state after
 * setting ManticoreLeapAttackState as that ChargeState's follow-up. The per-frame update is empty,
 * so the animation callback is the only exit.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class ManticoreLeapState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ManticoreLeapState(Actor actor) : base(actor)
    {
        StateInitializer = ManticoreLeapInitialize;
        State = ManticoreLeap;
    }

    protected void ManticoreLeapInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.SkillCast, () =>
        {
             leapAttack();
        });
    }

    private void leapAttack()
    {
        Debug.Log("Yes!");
        ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.ManticoreLeapAttackState;
        m_actor.SetState(StateTypes.Preparation);
    }

    protected void ManticoreLeap(float deltaTime)
    {
    }
}
