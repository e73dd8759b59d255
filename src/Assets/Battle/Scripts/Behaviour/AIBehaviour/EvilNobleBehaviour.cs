/*
 * Drives the evil noble: once ATB reaches 100 and then its randomly drawn currentAPDecision of
 * 100, 200 or 300, it casts a skill, empties ATB and draws a new threshold. Decision is never set
 * here, so pacing rests on the ATB reset and the threshold alone.
 */
using UnityEngine;

public class EvilNobleBehaviour : AIBehaviour
{
    private int currentAPDecision;
    public bool HaveSpawnedWolf;
    public EvilNobleBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.AIAPDecision = true;
        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState ==
            (BehaviourState)m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100)
            return;
        // Below 60% health, the BerserkCommand trait switches the cast from Skill1 to Skill2.
        if (m_actor.HealthPercentage < 0.6f)
        {
            if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;
                Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                if (m_actor.Traits.ContainsKey(TraitTypes.BerserkCommand))
                {
                    m_actor.SetState(StateTypes.Skill2Cast);
                }
                else
                {
                    m_actor.SetState(StateTypes.Skill1Cast);
                }
                m_actor.CurrentATBPercentage = 0;
                currentAPDecision = (Random.Range(0, 3) + 1) * 100;
            }
        }
        else if (m_actor.CurrentATBPercentage >= currentAPDecision)
        {
            currentAPDecision = 0;
            Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
            // At 60% health or more, BerserkCommand skips the cast, but ATB is still emptied and a
            // new threshold drawn.
            if (!m_actor.Traits.ContainsKey(TraitTypes.BerserkCommand))
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            m_actor.CurrentATBPercentage = 0;
            currentAPDecision = (Random.Range(0, 3) + 1) * 100;
        }

    }
}
