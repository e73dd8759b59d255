/*
 * Handles a break. On entry the actor gains Aegis and loses all ATB, and if still alive the battle
 * enters break mode. When the Break animation ends, break points and their recharge rate are
 * reset, break mode ends and the actor returns to Idle.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class MicenaBreakState : BehaviourState
{
    public MicenaBreakState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize(params object[] parameters)
    {
        m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 0, 100);
        m_actor.CurrentATBPercentage = 0;

        if (m_actor.Health > 0)
        {
            BattleManager.Instance.SetBreakMode(true);
        }

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Break, () =>
        {
            m_actor.BreakPointRechargeRate = 2000;
            m_actor.BreakPoint = 25000;
            BattleManager.Instance.SetBreakMode(false);
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected void Break(float deltaTime)
    {
    }
}
