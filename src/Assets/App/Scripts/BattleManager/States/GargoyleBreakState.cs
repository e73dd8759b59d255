/*
 * Breaks a gargoyle. Entry turns on break mode for a living actor and sets Health to zero for
 * every other actor from GetActors(true). For an enemy, it also strips petrify, armor and regen
 * and zeroes ATB. When the break animation ends, break points are refilled, break mode is cleared,
 * the side-step offset and break-point recharge rate are changed, and the actor goes to
 * WakeUpAttack.
 */
using UnityEngine;
using DG.Tweening;

public class GargoyleBreakState : BehaviourState
{
    public GargoyleBreakState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize( params object[] parameters )
    {
        if (m_actor.Health > 0 && !BattleManager.Instance.BreakMode)
        {
            BattleManager.Instance.SetBreakMode(true);
        }

        var objectives = m_actor.GetActors(true);
        foreach (var objective in objectives)
        {
            if (objective != m_actor)
            {
                objective.Health = 0;
            }
        }

        if (m_actor.IsEnemy)
        {
            m_actor.RemoveTraits(TraitTypes.Petrified);
            m_actor.RemoveTraits(TraitTypes.Armored);
            m_actor.RemoveTraits(TraitTypes.Regen);
            m_actor.CurrentATBPercentage = 0;
        }

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Break,
            () =>
            {
                m_actor.BreakPoint = m_actor.MaxBreakPoint;
                BattleManager.Instance.SetBreakMode(false);
                m_actor.BaseStats.SideStepOffset = 80;
                m_actor.BreakPointRechargeRate = 2000;
                m_actor.SetState(StateTypes.WakeUpAttack, new object[0]);
            });
    }

    protected void Break( float deltaTime )
    {
    }
}
