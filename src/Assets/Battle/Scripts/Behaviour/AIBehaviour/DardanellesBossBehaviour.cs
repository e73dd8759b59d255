/*
 * Runs the Dardanelles boss in a cycle keyed on AIAPDecision. When the flag is false, it rolls and
 * logs thresholds and sets AIActionPoint to 2–3 below 35% health or 1–3 otherwise. When the flag
 * is true, it acts whenever ActionPoint meets AIActionPoint and the actor is Cancellable.
 * blockCounter steps it from basic inputs up to Skill1Release and, below 60% health, LinkAttack.
 */
using UnityEngine;

public class DardanellesBossBehaviour : AIBehaviour
{
    private int m_deathblowThreshold;
    private int m_blockThreshold;
    private int m_linkattackThreshold;
    /// <summary>
    /// Both health bands share this count, so a count built up above 60% health carries into the
    /// lower band.
    /// </summary>
    int blockCounter;


    public DardanellesBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.AIAPDecision = true;
        blockCounter = 0;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (!m_actor.AIAPDecision)
        {
            m_deathblowThreshold = Random.Range(0, 100);
            m_linkattackThreshold = Random.Range(0, 100);
            m_blockThreshold = Random.Range(0, 100);

            m_actor.AIAPDecision = true;

            if (m_actor.HealthPercentage < 0.35f)
            {
                m_actor.AIActionPoint = Random.Range(2, 4);
            }
            else
            {
                m_actor.AIActionPoint = Random.Range(1, 4);
            }
            Debug.Log("Deathblow " + m_deathblowThreshold);
            Debug.Log("Link " + m_linkattackThreshold);
            Debug.Log("Block " + m_blockThreshold);
            Debug.Log("Block Counter " + blockCounter);
        }
        else if (m_actor.HealthPercentage < 0.6f && m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            // Below 60% health, five basic inputs bring the count to 5. The next eligible update
            // fires Skill1Release and lifts the count to 15; the one after, once out of
            // Skill1Release, fires LinkAttack and resets the count to 0.
            if (blockCounter >= 15)
            {
                if (m_actor.CurrentState != (BehaviourState)m_actor.States[StateTypes.Skill1Release])
                {
                    m_actor.SetState(StateTypes.LinkAttack);
                    blockCounter = 0;
                }

            }
            else if (blockCounter >= 5)
            {
                m_actor.SetState(StateTypes.Skill1Release);
                blockCounter = blockCounter + 10;
            }
            else if (m_actor.CurrentState != (BehaviourState)m_actor.States[StateTypes.Skill1Release])
            {
                m_actor.BasicInput();
                // Integer Random.Range(1, 2) always returns 1.
                blockCounter = blockCounter + Random.Range(1, 2);
            }
           
            
        }
       
        else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            // Above 60% health, seven basic inputs earn a Skill1Release and a reset.
            if (blockCounter >= 7)
            {
                m_actor.SetState(StateTypes.Skill1Release);
                blockCounter = 0;
            }
            else if (m_actor.CurrentState != (BehaviourState)m_actor.States[StateTypes.Skill1Release])
            {
                m_actor.BasicInput();
                blockCounter = blockCounter + Random.Range(1, 2);
            }
            
        }       
        else if (m_actor.AIActionPoint == 0)
        {
            // When no action is possible and AIActionPoint is 0, clearing the flag makes the next
            // update reroll.
            m_actor.AIAPDecision = false;
        }

    }
}
