/*
 * Plays an actor's victory animation once with BP recharging off. The completion callback freezes
 * the Spine animation by zeroing its time scale, and the per-frame update does nothing.
 */
using UnityEngine;

public class VictoryState : BehaviourState
{
    public VictoryState(Actor actor) : base(actor) 
    {
        IsRechargingBP = false;

        StateInitializer = VictoryInitialize;
        State = Victory;    
    }

    protected void VictoryInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Victory, () =>
        {
            m_actor.SpineAnimation.timeScale = 0f; // suddenly freeze
        });
    }

    protected void Victory(float deltaTime)
    {
    }
}
