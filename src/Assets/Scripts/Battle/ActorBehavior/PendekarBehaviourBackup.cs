/*
 * Chooses the AI actor's action once its ATB reaches 300, using an offensive table at half health
 * or below and a balanced table above it. When PerfectBlocked is 1, a call passes the ATB gate. It
 * then applies the loop-counter and recharge-rate updates, clears the flag and returns without
 * choosing. Decision is set after a choice and cleared when the actor is back in Idle, so only one
 * choice is made per action.
 */
using UnityEngine;

public class PendekarBehaviourBackup : AIBehaviour
{
    public PendekarBehaviourBackup(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor)); 
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor)); 
        m_actor.States.Add(StateTypes.PendekarUnblockableCounterState, new PendekarUnblockableCounterState(m_actor));
        m_actor.States.Add(StateTypes.PendekarSuperComboState, new PendekarSuperComboState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        // Indexer assignment replaces any state already stored under Counter with a ParryState,
        // where Add would throw on a duplicate key.
        m_actor.States[StateTypes.Counter] = new ParryState(m_actor);
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300)
        {
            // A perfect block lets the call through even with a pending decision or too little
            // ATB.
            if (PerfectBlocked != 1)
                return;
        }

        // After the counter reaches 2 it restarts at 0 and DeathblowRankModifier goes back to 1.
        if(m_actor.specialAttackLoopCounter == 2)
        {
            m_actor.specialAttackLoopCounter = 0;
            m_actor.DeathblowRankModifier = 1;
        }   

        int randomNumber = Random.Range(0, 100);

        // The recharge rate only rises here. At 65% health or below it becomes at least 175, at
        // 25% or below at least 195, and a higher existing rate is kept.
        if(m_actor.HealthPercentage <= 0.65 && m_actor.ATBRechargeRate < 175)
        {
            m_actor.ATBRechargeRate = 175;
        }
        if(m_actor.HealthPercentage <= 0.25 && m_actor.ATBRechargeRate < 195)
        {
            m_actor.ATBRechargeRate = 195;
        }

        if(m_actor.HealthPercentage <= 0.5) // Offensive
        {
            // The flag is cleared here rather than at the gate, so the updates above still apply
            // on a perfect-block call.
            if (PerfectBlocked == 1)
            {
                PerfectBlocked = 0;
                return;
            }
            if (!m_actor.Traits.ContainsKey(TraitTypes.Haste))
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Haste, -1, 100, false);
            }

            // Rolls 75–99 (25 in 100) charge into a combo, 0–39 parry after a perfect-block
            // animation, and 40–74 add Combo_Breaker.
            if (randomNumber >= 75) // 25% block attack combo
            { 
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else if(randomNumber < 40) // 40% backwards attack counersstance
            {
                // ATB is cleared only on the animation paths; the other choices leave it as it is,
                // and Decision stops repeats.
                m_actor.CurrentATBPercentage = 0;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock, StateTypes.Parry);
            }
            else // 35%
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Combo_Breaker, 2, 100, false);
            }
        }
        else // Balanced
        {
            if (PerfectBlocked == 1)
            {
                PerfectBlocked = 0;
                return;
            }
            
            // Rolls 0–33 add Combo_Breaker, 55–99 play the perfect-block animation into the
            // unblockable counter, and 34–54 charge into an action from GetRandomAction.
            if (randomNumber < 34)
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Combo_Breaker, 1, 100, false);
            }
            else if(randomNumber >= 55)
            {
                m_actor.CurrentATBPercentage = 0;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock, StateTypes.PendekarUnblockableCounterState);
            }
            else
            {
                if (PerfectBlocked == 1)
                {
                    PerfectBlocked = 0;
                    return;
                }
                if (!m_actor.Traits.ContainsKey(TraitTypes.Counter) && m_actor.HealthPercentage <= 0.5)
                {
                    m_actor.AddOrUpdateTraits(TraitTypes.Counter, -1, 100, false);
                }

                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 40, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
