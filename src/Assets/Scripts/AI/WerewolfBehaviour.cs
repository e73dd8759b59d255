/*
 * Werewolf enemy AI built around a timed berserk mode. Each update first cancels berserk while in
 * Break; while isBerserk is set, it shows red ghosting, forces the ATB recharge rate to 300 and
 * counts berserkTime down to expiry. A turn opens when the Decision latch is clear and ATB reaches
 * 300. At 75% health or below it casts berserk with Aegis the first time, then mixes recasts,
 * charged attacks and counters; above 75% it charges into a random action. isBerserk, hasBerserked
 * and berserkTime are never set true or refilled within this class.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;

public class WerewolfBehaviour : AIBehaviour
{
    public bool isBerserk;
    public bool hasBerserked;
    public float berserkTime;
    Bone m_eyeBone;

    public WerewolfBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, (BehaviourState)new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, (BehaviourState)new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.BerserkCastState, (BehaviourState)new BerserkCastState(m_actor));
        m_actor.States[StateTypes.Counter] = (BehaviourState)new CounterState(m_actor,0);
        m_actor.AIAPDecision = true;
        isBerserk = false;
        hasBerserked = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Runs on every update spent in Break, so berserk cannot outlast a break and the rate
        // drops back to the base 140.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Break])
        {
            m_actor.RemoveAllTraits(false);
            berserkTime = 0f;
            isBerserk = false;
            m_actor.ATBRechargeRate = 140;
        }
        if (isBerserk)
        {
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;
            m_actor.ATBRechargeRate = 300;
            berserkTime -= deltaTime;
            // On expiry ATB is also zeroed, so the next turn needs a full 300 at the base rate.
            if (berserkTime <= 0)
            {
                m_actor.RemoveAllTraits(false);
                berserkTime = 0f;
                isBerserk = false;
                m_actor.CurrentATBPercentage = 0;
                m_actor.ATBRechargeRate = 140;
            }
        }
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        if (Decision || m_actor.CurrentATBPercentage < 300f) return;
        // Rates are only raised here: at 40% health with rate 140 it becomes 220, and at 60% it
        // becomes 180. Break and expiry reset it to 140 until the next turn raises it again.
        if (m_actor.HealthPercentage <= 0.45f && m_actor.ATBRechargeRate < 220) {
            m_actor.ATBRechargeRate = 220;
        } else if (m_actor.HealthPercentage <= 0.65f && m_actor.ATBRechargeRate < 180) {
            m_actor.ATBRechargeRate = 180;
        }
        if (m_actor.HealthPercentage <= 0.75f)
        {
            if (!hasBerserked)
            {
                if (!isBerserk)
                {
                    Decision = true;
                    m_actor.CurrentATBPercentage = 0;
                    m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 4, 100);
                    m_actor.SetState(StateTypes.BerserkCastState);
                }
            }
            else
            {
                if (!isBerserk)
                {
                    Decision = true;
                    int random = UnityEngine.Random.Range(0, 100);
                    // Rolls of 61 to 99, 39 in 100, recast berserk; the rest charge into a random
                    // action.
                    if (random > 60)
                    {
                        m_actor.CurrentATBPercentage = 0;
                        m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 4, 100);
                        m_actor.SetState(StateTypes.BerserkCastState);
                        Decision = true;
                    }
                    else
                    {
                        ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 60, StateTypes.Finisher);
                        m_actor.SetState(StateTypes.Preparation);
                        Decision = true;
                        m_actor.CurrentATBPercentage = 0f;
                    }
                }
                else
                {
                    int random = UnityEngine.Random.Range(0, 100);

                    // Rolls above 20, 79 in 100, charge into Counter and drop ATB to -600, so 900
                    // points must refill before the next turn; the others charge into Finisher.
                    if (random > 20)
                    {
                        ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Counter;
                        m_actor.SetState(StateTypes.Preparation);
                        Decision = true;
                        m_actor.CurrentATBPercentage = -600f;
                    }

                    else
                    {
                        ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                        m_actor.SetState(StateTypes.Preparation);
                        Decision = true;
                        m_actor.CurrentATBPercentage = 0f;
                    }
                }
            }
        }
        else
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 60, StateTypes.Finisher);
            m_actor.SetState(StateTypes.Preparation);

            Decision = true;
            m_actor.CurrentATBPercentage = 0f;
            // Only this branch names the actor the current attacker.
            BattleManager.Instance.CurrentAttacker = m_actor;
        }
    }

}
