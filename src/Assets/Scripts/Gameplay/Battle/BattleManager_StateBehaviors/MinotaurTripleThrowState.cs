/*
 * Plays the Counter animation once and then returns to Idle. Meanwhile three timers, started
 * together, mark three opposing targets in turn: the frontmost at 0.1 s, the rearmost at 1.3 s and
 * the lowest-health one at 2.7 s. Each mark shows a splash effect and adds the Marked trait. The
 * per-frame update advances all three timers, so marks fire only while this state keeps being
 * updated.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class MinotaurTripleThrowState : BehaviourState
{
    private RGTimer m_targetEffect1;
    private RGTimer m_targetEffect2;
    private RGTimer m_targetEffect3;

    public MinotaurTripleThrowState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = MinotaurTripleThrowInitialize;
        // The update delegate is the MinotaurThrow method defined further down in this class, not
        // the one in MinotaurThrowState.
        State = MinotaurThrow;

        m_actor.specialAttackLoopCounter = 0;
    }

    protected void MinotaurTripleThrowInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter, StateTypes.Idle);

        // The timers are rebuilt on every entry, so each entry restarts all three delays from
        // zero.
        m_targetEffect1 = new RGTimer(0.1f,
        () =>
        {
            playEffect(TargetingType.front);
        }
        , false);

        m_targetEffect2 = new RGTimer(1.3f,
        () =>
        {
            playEffect(TargetingType.rear);
        }
        , false);

        m_targetEffect3 = new RGTimer(2.7f,
        () =>
        {
            playEffect(TargetingType.lowestHealth);
        }
        , false);

        m_targetEffect1.Start();
        m_targetEffect2.Start();
        m_targetEffect3.Start();
    }

    /// <summary>
    /// Any TargetingType other than these three marks nothing.
    /// </summary>
    protected void playEffect(TargetingType argTarget)
    {
        if(argTarget == TargetingType.front)
        {
            Actor frontArmy = m_actor.GetFrontmostActor(false);
            BattleManager.Instance.MarkSplashEffect(frontArmy);
            frontArmy.AddOrUpdateTraits(TraitTypes.Marked, 1.5f, 100);
        }
        else if(argTarget == TargetingType.rear)
        {
            Actor backArmy = m_actor.GetRearActor(false);
            BattleManager.Instance.MarkSplashEffect(backArmy);
            backArmy.AddOrUpdateTraits(TraitTypes.Marked, 1.5f, 100);
        }
        else if(argTarget == TargetingType.lowestHealth)
        {
            Actor lowestUnit = m_actor.GetLowestHP(false);
            BattleManager.Instance.MarkSplashEffect(lowestUnit);
            lowestUnit.AddOrUpdateTraits(TraitTypes.Marked, 1.5f, 100);
        }
    }

    protected void MinotaurThrow(float deltaTime)
    {
        m_targetEffect1.Update(deltaTime);
        m_targetEffect2.Update(deltaTime);
        m_targetEffect3.Update(deltaTime);
    }
}
