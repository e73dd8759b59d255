/*
 * Drives a paladin. The constructor registers five extra states, and BehaviourUpdate, the State
 * delegate, picks one action per return to Idle once ATB reaches 300, then zeroes ATB. Below half
 * health it mostly enters its charge state directly; otherwise it favours Preparation-charged
 * Attack and Combo.
 */
using UnityEngine;

public class PaladinBehaviour : AIBehaviour
{
    public PaladinBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.PaladinShieldState, new PaladinShieldState(m_actor));
        m_actor.States.Add(StateTypes.PaladinChargeState, new PaladinChargeState(m_actor));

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
            return;
        }

        // The comparison is strict, so exactly 50% health counts as defensive. Rolls 86-99 (14
        // values) charge Attack, 71-85 (15) charge Combo, and 0-70 (71) enter PaladinChargeState
        // without Preparation.
        if (m_actor.HealthPercentage < 0.5f) // Aggressive
        {
            int randomNumber = Random.Range(0, 100);

            if (randomNumber > 85)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
            else if (randomNumber > 70)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                m_actor.SetState(StateTypes.PaladinChargeState);
            }
        }
        else // Defensive    
        {
            int randomNumber = Random.Range(0, 100);

            // Rolls 61-99 (39 values) charge Attack, 31-60 (30) charge Combo, and 0-30 (31) go
            // straight to Finisher with no charge.
            if (randomNumber > 60)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
            else if (randomNumber > 30)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                m_actor.SetState(StateTypes.Finisher);
            }
        }

        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
