/*
 * Delays an ice dragon's attack. Entry starts a half-second timer that the update ticks. When it
 * fires, the Preparation state is told to continue into Attack and is entered. A tween sequence
 * with id IceDragonDamageDelay then waits 0.8 seconds before dealing extra damage to each actor
 * from GetActors(false) that carries Slow. That id lets BreakState kill the pending hit if the
 * dragon is broken first.
 */
using UnityEngine;
using DG.Tweening;

public class IceDragonAttackState : BehaviourState
{
    private RGTimer m_attackTimer;

    public IceDragonAttackState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = IceDragonAttackInitialize;
        State = IceDragonAttack;
    }

    protected void IceDragonAttackInitialize(params object[] parameters)
    {
        m_attackTimer = new RGTimer(0.5f,
            () =>
            {
                var stateTyping = m_actor.States[StateTypes.Preparation];
                // Direct cast: the Preparation entry must be a ChargeState, or this line throws.
                var chargingState = (ChargeState)stateTyping;
                chargingState.AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation, new object[0]);

                var sequence = DOTween.Sequence().SetId("IceDragonDamageDelay");
                sequence.AppendInterval(0.8f).AppendCallback(() =>
                {
                    var stuffs = m_actor.GetActors(false);
                    for (int i = 0; i < stuffs.Count; i++)
                    {
                        if (stuffs[i].Traits.ContainsKey(TraitTypes.Slow))
                        {
                            stuffs[i].sb.ShowText("h_extraDamage", Color.yellow, 1.0f);
                            stuffs[i].GetDamage(m_actor, 1.5f, false, true);
                        }
                    }
                }).Play();
            });
        m_attackTimer.Start();
    }

    protected void IceDragonAttack(float deltaTime)
    {
        m_attackTimer.Update(deltaTime);
    }
}
