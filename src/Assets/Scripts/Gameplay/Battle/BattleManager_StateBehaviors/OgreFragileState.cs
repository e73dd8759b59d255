/*
 * Applies the Fragile trait with its effect, stops break-point recharge by zeroing its rate, and
 * switches to Idle at once, so all of the state's work happens on entry.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class OgreFragileState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public OgreFragileState(Actor actor) : base(actor)
    {
        StateInitializer = OgreFragileInitialize;
        State = OgreFragile;
    }

    protected void OgreFragileInitialize(params object[] parameters)
    {
        BattleManager.Instance.FragileTraitVFX(m_actor);
        m_actor.AddOrUpdateTraits(TraitTypes.Fragile, 15f, 100);
        m_actor.BreakPointRechargeRate = 0;
        m_actor.SetState(StateTypes.Idle);
    }

    protected void OgreFragile(float deltaTime)
    {
    }
}
