/*
 * Plays the Counter animation once with the actor marked not cancellable, and returns it to Idle
 * from the animation's end callback; the per-frame update is empty, so all timing comes from the
 * animation.
 */
using UnityEngine;

public class HydraSpawnProjectile3State : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public HydraSpawnProjectile3State( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = HydraSpawnProjectile3Initialize;
        State = HydraSpawnProjectile3;
    }

    protected void HydraSpawnProjectile3Initialize( params object[] parameters )
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter,
            () => { m_actor.SetState(StateTypes.Idle, new object[0]); });

        m_actor.Cancellable = false;
    }

    protected void HydraSpawnProjectile3( float deltaTime )
    {
    }
}
