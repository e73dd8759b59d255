using UnityEngine;

// Apollon as a boss: as the other exemplar bosses (ExemplarBossBehaviour), spends a random number of action points
// on chained attacks, its deathblow or a link attack, more boldly below half health.
public class ApollonBossBehaviour : AIBehaviour
{
    private int m_deathblowThreshold;
    private int m_linkattackThreshold;

    public ApollonBossBehaviour(Actor actor) : base(actor)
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
            m_actor.AIAPDecision = true;
            m_actor.AIActionPoint = m_actor.HealthPercentage < 0.35f ? Random.Range(2, 4) : Random.Range(1, 4);
        }
        else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            bool desperate = m_actor.HealthPercentage < 0.5f;
            if (m_deathblowThreshold >= (desperate ? 40 : 75))
            {
                m_actor.SetState(StateTypes.Skill1Release);
            }
            else if (m_linkattackThreshold >= (desperate ? 35 : 65))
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
