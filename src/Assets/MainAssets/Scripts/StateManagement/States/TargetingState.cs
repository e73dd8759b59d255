/*
 * Runs an actor's targeting phase. Entering the state resets a countdown, starts the windup
 * animation and picks a camera speed divider. Each update then shortens the countdown until the
 * actor is switched to AfterTargetingState.
 */
using UnityEngine;

public class TargetingState : BehaviourState
{
    /// <summary>
    /// Starts as Attack. It is read twice: at initialization, to pick the camera speed, and again
    /// when the countdown expires. Set it before the state is entered.
    /// </summary>
    public StateTypes AfterTargetingState;

    private float m_attackDelay;
    private float m_attackDelayRemaining; 

    public TargetingState(Actor actor, float attackDelay) : base(actor)
    {
        StateInitializer = TargetingInitialize;
        State = Targeting;

        m_attackDelay = attackDelay;
        IsReadInput = true;

        AfterTargetingState = StateTypes.Attack;
    }

    private void TargetingInitialize(params object[] parameters)
    {
        m_attackDelayRemaining = m_attackDelay;
        m_actor.IsHoldState = true;
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.AttackWindup, () => 
            {
                m_actor.IsHoldState = false;
            });

        // adjust camera focus based on target
        if (AfterTargetingState == StateTypes.LinkAttack)
            CameraFocusOnActor.Instance.CameraSpeedDivider = 0.1f;
        else
            CameraFocusOnActor.Instance.CameraSpeedDivider = 1f;
    }

    private void Targeting(float deltaTime)
    {
        // With a 0.5 s delay at 60 fps, about 30 frames pass before the switch.
        m_attackDelayRemaining -= Time.deltaTime;
        if (m_attackDelayRemaining <= 0)
            m_actor.SetState(AfterTargetingState);
    }
}
