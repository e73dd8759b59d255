/*
 * Runs the ranged exemplar boss in the AIAPDecision cycle. When the flag is false, it rolls 0–99
 * thresholds and an AIActionPoint of 2–3 below 35% health or 1–3 otherwise. While the flag is
 * true, it acts whenever ActionPoint meets AIActionPoint, the actor is Cancellable and ActionPoint
 * is positive. The thresholds stay fixed until the next reroll, so one roll decides every action
 * in the cycle.
 */
using UnityEngine;

public class ExemplarRangedBossBehaviour : AIBehaviour
{
    private int m_deathblowThreshold;
    private int m_blockThreshold;
    private int m_linkattackThreshold;

    public ExemplarRangedBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.AIAPDecision = true;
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
        }
        else if (m_actor.HealthPercentage < 0.5f && m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            // Below half health, Skill1Release fires for deathblow rolls of 40–99 and LinkAttack
            // for link rolls of 35–99; above half health the cut-offs rise to 75 and 65.
            if (m_deathblowThreshold >= 40)
            {
                m_actor.SetState(StateTypes.Skill1Release);
            }
            else if (m_linkattackThreshold >= 35)
            {
                m_actor.SetState(StateTypes.LinkAttack);
            }
            else
            {
                m_actor.BasicInput();
            }
        }
        else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            if (m_deathblowThreshold >= 75)
            {
                m_actor.SetState(StateTypes.Skill1Release);
            }
            else if (m_linkattackThreshold >= 65)
            {
                m_actor.SetState(StateTypes.LinkAttack);
            }
            else
            {
                m_actor.BasicInput();
            }
        }
        else if (m_actor.AIActionPoint == 0)
        {
            m_actor.AIAPDecision = false;
        }

    }
}
