/*
 * Plays Link once and returns to Idle when it ends. On entry it makes the actor uncancellable,
 * turns on blue-tinted ghosting and sets the block state to Perfect; the per-frame update is
 * empty.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class PaladinShieldState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public PaladinShieldState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = PaladinShieldInitialize;
        State = BerserkCast;
    }

    protected void PaladinShieldInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.Cancellable = false;

        m_actor.GhostingEffect.color = new Color32(100, 120, 255, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;

        m_actor.BlockState = Actor.BlockStates.Perfect;
    }

    protected void BerserkCast(float deltaTime)
    {
    }
}
