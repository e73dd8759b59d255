/*
 * Base type for an actor's battle states. Each state pairs an initializer, run once when the state
 * is entered, with a per-frame State action that takes the frame's delta time. Subclasses assign
 * both in their constructors. Initialize turns off the actor's ghosting before running the
 * initializer, so any initializer that enables ghosting does so after that reset.
 */
using System;

public class BehaviourState
{
    public delegate void StateInitializerDelegate(params object[] Parameters);

    protected Actor m_actor;

    /// <summary>
    /// Subclasses call this constructor and then assign StateInitializer and State themselves.
    /// </summary>
    public BehaviourState(Actor actor) : this(actor, null, null) { }

    public BehaviourState(Actor actor, StateInitializerDelegate initializer, Action<float> state)
    {
        StateInitializer = initializer;
        State = state;
        m_actor = actor;
        IsRechargingATB = false;
        IsReadInput = false;
        // Defaults are no ATB recharge, no input reading and BP recharge on; each skill state
        // shown here sets IsRechargingBP to false.
        IsRechargingBP = true;
    }


    protected StateInitializerDelegate StateInitializer { get; set; }

    public Action<float> State { get; protected set; }

    public bool IsRechargingATB { get; set; }
    public bool IsReadInput { get; set; }
    public bool IsRechargingBP { get; set; }

    public void Initialize(params object[] Parameters)
    {
        // A state with no initializer is entered without touching ghosting.
        if (StateInitializer != null)
        {
            m_actor.GhostingEffect.ghostingEnabled = false;
            StateInitializer(Parameters);
        }
    }
}
