/*
 * Plays the Link animation once with the actor marked not cancellable, and returns it to Idle from
 * the animation's end callback; the per-frame update is empty, so all timing comes from the
 * animation.
 */
using UnityEngine;

public class HydraSpawnProjectile4State : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public HydraSpawnProjectile4State( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = HydraSpawnProjectile4Initialize;
        State = HydraSpawnProjectile4;
    }

    protected void HydraSpawnProjectile4Initialize( params object[] parameters )
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link,
            () => { m_actor.SetState(StateTypes.Idle, new object[0]); });

        m_actor.Cancellable = false;
    }

    protected void HydraSpawnProjectile4( float deltaTime )
    {
    }
}
