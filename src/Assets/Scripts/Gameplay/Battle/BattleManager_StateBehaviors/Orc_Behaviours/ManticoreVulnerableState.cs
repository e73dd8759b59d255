/*
 * Plays PerfectBlock once, then loops Block for 10 s before playing BlockRecover and returning to
 * Idle. The timer exists only after the first animation ends, so m_isTimerStart guards the update
 * until then.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class ManticoreVulnerableState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ManticoreVulnerableState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = ManticoreVulnerableInitialize;
        State = BerserkCast;

        m_isTimerStart = false;
    }

    protected void ManticoreVulnerableInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock, () =>
        {
            startTimer();
        });
    }

    private void startTimer()
    {
        m_actor.SetAnimation(m_actor.SpineAnimationList.Block, true);

        // The 10 s are counted from the end of PerfectBlock, not from entering the state.
        m_castTimer = new RGTimer(10.0f,
        () =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.BlockRecover, () => {
                m_actor.SetState(StateTypes.Idle);
            });
        }
        , false);

        m_castTimer.Start();
        m_isTimerStart = true;
    }

    protected void BerserkCast(float deltaTime)
    {
        if(m_isTimerStart)
        {
           m_castTimer.Update(Time.deltaTime);
        }
    }
}
