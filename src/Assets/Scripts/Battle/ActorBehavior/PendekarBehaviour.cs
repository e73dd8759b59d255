/*
 * Drives a pendekar through BehaviourUpdate, the State delegate. It latches a shared deathblow
 * flag on every tick, then picks an action once per return to Idle with ATB of at least 300. The
 * revenge counter comes first, then the super combo once specialAttackLoopCounter reaches 3, then
 * one of three health tiers. Falling health raises ATBRechargeRate and shifts the tiers toward
 * stronger charges. Each tier can also add Combo_Breaker using the same roll that picks the
 * action.
 */
using UnityEngine;

public class PendekarBehaviour : AIBehaviour
{
    /// <summary>
    /// Local copy of BattleManager's deathblowCounterCheck, held until a decision consumes it.
    /// </summary>
    bool deathblowRevengeReady;
    public PendekarBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.PendekarUnblockableCounterState, new PendekarUnblockableCounterState(m_actor));
        m_actor.States.Add(StateTypes.PendekarSuperComboState, new PendekarSuperComboState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;

        deathblowRevengeReady = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Checked before the Decision gate, so a flag raised mid-action is not missed.
        if(BattleManager.Instance.deathblowCounterCheck && !deathblowRevengeReady)
        {
            deathblowRevengeReady = true;
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300)
        {
            return;
        }

        int randomNumber = Random.Range(0, 100);

        // Both checks only raise the rate. At 30% health the first lifts a rate below 175 to 175,
        // and the second then lifts it to 195. They run only on decision ticks.
        if(m_actor.HealthPercentage <= 0.65 && m_actor.ATBRechargeRate < 175)
        {
            m_actor.ATBRechargeRate = 175;
        }
        if(m_actor.HealthPercentage <= 0.35 && m_actor.ATBRechargeRate < 195)
        {
            m_actor.ATBRechargeRate = 195;
        }

        // Clears both the local and the shared flag, so the counter fires once per setting of the
        // shared flag.
        if (deathblowRevengeReady)
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PendekarUnblockableCounterState;
            m_actor.SetState(StateTypes.Preparation);
            deathblowRevengeReady = false;
            BattleManager.Instance.deathblowCounterCheck = false;
        }
        else if (m_actor.specialAttackLoopCounter >= 3)
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PendekarSuperComboState;
            m_actor.SetState(StateTypes.Preparation);
            m_actor.specialAttackLoopCounter = 0;
            m_actor.DeathblowRankModifier = 1;
        }
        else if (m_actor.HealthPercentage <= 0.4) // Offensive
        {
            // The parity test shares the roll with the action choice. An even roll of 70-99 both
            // adds Combo_Breaker (if absent) and picks the super combo: 72 does both, while 73
            // gives only the combo.
            if(randomNumber % 2 == 0 && !m_actor.Traits.ContainsKey(TraitTypes.Combo_Breaker))
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Combo_Breaker, -2, 100, false);
            }

            if (randomNumber >= 70) // 30%
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PendekarSuperComboState;
                m_actor.SetState(StateTypes.Preparation);
                m_actor.AddOrUpdateTraits(TraitTypes.Flatfooted, 2, 100, false);
            }    
            else if (randomNumber > 40)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PendekarUnblockableCounterState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else if(randomNumber > 20) // 20%
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else if(m_actor.HealthPercentage <= 0.75) // Balanced
        {
            // Multiples of 3 (34 of the 100 rolls) add Combo_Breaker here; the defensive tier uses
            // multiples of 4 (25 rolls).
            if (randomNumber % 3 == 0 && !m_actor.Traits.ContainsKey(TraitTypes.Combo_Breaker))
            {
                Debug.Log("Combo breaker active!");
                m_actor.AddOrUpdateTraits(TraitTypes.Combo_Breaker, -2, 100, false);
            }

            // Rolls 70-99 charge the counter, 46-69 charge a Combo and 0-45 charge an Attack.
            if (randomNumber >= 70) // 30%
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PendekarUnblockableCounterState;
                m_actor.SetState(StateTypes.Preparation);
            }   
            else if(randomNumber > 45)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else // Defensive    
        {
            if (randomNumber % 4 == 0 && !m_actor.Traits.ContainsKey(TraitTypes.Combo_Breaker))
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Combo_Breaker, -2, 100, false);
            }

            if(randomNumber > 45)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
