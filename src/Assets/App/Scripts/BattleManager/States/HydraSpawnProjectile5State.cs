/*
 * Plays the Victory animation once with the actor marked not cancellable, and returns it to Idle
 * from the animation's end callback; the per-frame update is empty, so all timing comes from the
 * animation.
 */
using UnityEngine;

public class HydraSpawnProjectile5State : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public HydraSpawnProjectile5State( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = HydraSpawnProjectile5Initialize;
        State = HydraSpawnProjectile5;
    }

    protected void HydraSpawnProjectile5Initialize( params object[] parameters )
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Victory,
            () => { m_actor.SetState(StateTypes.Idle, new object[0]); });

        m_actor.Cancellable = false;
    }

    protected void HydraSpawnProjectile5( float deltaTime )
    {
    }
}
