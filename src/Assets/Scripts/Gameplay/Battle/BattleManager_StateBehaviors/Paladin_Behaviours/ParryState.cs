/*
 * Loops the Block animation with a block effect and grants a Counter trait for a random 0.7 to 1.5
 * s. The timer's callback is empty, so leaving Parry is left to SetState calls made elsewhere.
 */
using UnityEngine;
using System;
using DORROLIXNetwork;
using DG.Tweening;

public class ParryState : BehaviourState
{
    private RGTimer m_parryTimer;

    public ParryState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = ParryInitialize;
        State = Parry;
    }

    protected void ParryInitialize(params object[] parameters)
    {
        m_actor.SetAnimation(m_actor.SpineAnimationList.Block, true);
        BattleManager.Instance.BlockEffect(m_actor, Vector3.zero);

        // Both the trait and the timer use this one value, so a roll of 1.1 gives a 1.1 s Counter
        // trait and a 1.1 s timer.
        float parryTime = UnityEngine.Random.Range(0.7f, 1.5f);
        m_actor.AddOrUpdateTraits(TraitTypes.Counter, parryTime, 100);

        m_parryTimer = new RGTimer(parryTime,
        () =>
        {
        }
        , false);

        m_parryTimer.Start();
    }

    protected void Parry(float deltaTime)
    {
        m_parryTimer.Update(deltaTime);
    }
}
