/// <summary>
/// Holds an actor in a flinch-then-break pose with BP recharge off. It ends when a timer, given in
/// seconds as the first initialize parameter, runs out or when the battle enters its comeback
/// state; either way Block plays and the actor returns to Idle.
/// </summary>
public class ExhaustedState : BehaviourState
{
    private RGTimer m_timer;
    public ExhaustedState(Actor actor) : base(actor)
    {
        StateInitializer = ExhaustedInitialize;
        State = Exhausted;
        IsRechargingBP = false;
    }

    private void ExhaustedInitialize(params object[] Parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Flinch, m_actor.SpineAnimationList.Break);
        
        // Without a parameter no timer is created, so only ComebackState ends this state.
        if (Parameters.Length > 0)
        {
            m_timer = new RGTimer((float)Parameters[0], () =>
            {
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Block, StateTypes.Idle);
            }, false);
            m_timer.Start();
        }
    }

    private void Exhausted(float deltaTime)
    {
        // The comeback check runs every frame and takes priority over the timer.
        if (BattleManager.Instance.ComebackState)
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Block, StateTypes.Idle);
        }
        else if (m_timer != null)
        {
            m_timer.Update(deltaTime, 0);
        }
    }
}
