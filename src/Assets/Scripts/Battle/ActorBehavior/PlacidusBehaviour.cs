/*
 * Drives Placidus through BehaviourUpdate, the State delegate. It reacts to a debuff at any time
 * with Skill3Cast and Haste. Otherwise it picks one action per return to Idle once ATB reaches
 * 300. specialAttackLoopCounter limits the debuff reaction to one between regular decisions.
 */
using UnityEngine;

public class PlacidusBehaviour : AIBehaviour
{
    public PlacidusBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Runs before the ATB gate. Setting the counter to 1 stops repeats until the next regular
        // decision resets it to 0. The Idle check below clears Decision again if the state is
        // still Idle.
        if (m_actor.HasDebuff && m_actor.specialAttackLoopCounter == 0)
        {
            m_actor.specialAttackLoopCounter = 1;
            m_actor.SetState(StateTypes.Skill3Cast);
            m_actor.AddOrUpdateTraits(TraitTypes.Haste, 10, 100, true);
            Decision = true;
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

        // Below 75% health, rolls 71-99 give Skill2Cast, 46-70 give Magemind then Skill1Cast,
        // 26-45 a charged Finisher and 0-25 a charged Attack. At 75% or more, Skill2Cast never
        // occurs and Skill1Cast comes without Magemind.
        if (m_actor.HealthPercentage < 0.75f) // Aggressive
        {
            if(randomNumber > 70)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            } else if(randomNumber > 45)
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Magemind, 3, 100, false);
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (randomNumber > 25)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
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
            if (randomNumber > 70)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if(randomNumber > 45)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                m_actor.SetState(StateTypes.Preparation);
            }
        }

        Decision = true;
        m_actor.specialAttackLoopCounter = 0;
    }
}
