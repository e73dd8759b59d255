/*
 * Controls a minotaur enemy whose attack mix changes at 80% and 60% health. Two special-attack
 * loops make it Fragile with no expiry and stop break point recharge. Without Fragile, recharge
 * stays at 20000. A turn starts when the actor is Idle with 300 ATB, picks a throw or a charged
 * attack, and then zeroes both the gauge and the loop counter.
 */
using UnityEngine;
using DG.Tweening;

public class MinotaurBehaviour : AIBehaviour
{
    public MinotaurBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.MinotaurThrowState, new MinotaurThrowState(m_actor));
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.MinotaurTripleThrowState, new MinotaurTripleThrowState(m_actor));

        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Fragile is added with duration -1. While it is present neither branch runs, so the
        // recharge rate stays at 0.
        if(m_actor.specialAttackLoopCounter >= 2 && 
            !m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            BattleManager.Instance.FragileTraitVFX(m_actor);
            AudioController.Play("fragile");
            m_actor.AddOrUpdateTraits(TraitTypes.Fragile, -1f, 100, true);
            m_actor.BreakPointRechargeRate = 0f;
        }
        else 
        if(!m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            m_actor.BreakPointRechargeRate = 20000f;
        }

        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {  
            return;
        }

        // The bands are 0.6 or less, above 0.6 up to 0.8, and above 0.8. For example, health at
        // 0.7 runs the middle band.
        if(m_actor.HealthPercentage <= 0.6)
        {
            int r = Random.Range(0,100);
            
            // While the actor is not Armored, every turn in this band adds AntiPerfectBlock and
            // casts Skill1Cast, whatever r is.
            if(!m_actor.Traits.ContainsKey(TraitTypes.Armored))
            {
                m_actor.AddOrUpdateTraits(TraitTypes.AntiPerfectBlock, 10f, 100, false);
                
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if(r > 55)
            {
                // r from 56 to 99 (44%) gives the triple throw. 0-55 gives a charged attack.
                m_actor.SetState(StateTypes.MinotaurTripleThrowState);
            }

            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                    GetRandomAction(0, 60, StateTypes.Finisher);

                m_actor.SetState(StateTypes.Preparation);
                m_actor.specialAttackLoopCounter = 0;
            }
        }
        else if(m_actor.HealthPercentage <= 0.8)
        {
            int r = Random.Range(0,100);
            if(r > 55)
            {
                m_actor.SetState(StateTypes.MinotaurTripleThrowState);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                    GetRandomAction(0, 60, StateTypes.Finisher);

                m_actor.SetState(StateTypes.Preparation);
                m_actor.specialAttackLoopCounter = 0;
            }
        }
        else
        {
            int r = Random.Range(0, 100);
            // Above 80% health, r from 46 to 99 (54%) gives a single throw instead of the triple
            // one.
            if(r > 45)
            {
                m_actor.SetState(StateTypes.MinotaurThrowState);     
            }
            else
            {                
               
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                    GetRandomAction(0, 40, StateTypes.Finisher);

                m_actor.SetState(StateTypes.Preparation);
                m_actor.specialAttackLoopCounter = 0;
            }

        }

        m_actor.CurrentATBPercentage = 0f;
        // The counter is reset on every turn, so the Fragile check only counts loops made after
        // this decision.
        m_actor.specialAttackLoopCounter = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
