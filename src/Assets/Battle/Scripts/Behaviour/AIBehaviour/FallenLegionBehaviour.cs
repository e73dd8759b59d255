/*
 * Runs the fallen legion enemy in the AIAPDecision cycle, rerolling thresholds and an
 * AIActionPoint of 1 to 3 whenever the flag is false. When it can act, it picks Skill1Release,
 * LinkAttack or BasicInput from the deathblow roll. When it cannot act, the frontmost actor may
 * start the AIBlock coroutine.
 */
using UnityEngine;

public class FallenLegionBehaviour : AIBehaviour
{
    private int m_deathblowThreshold;
    private int m_blockThreshold;

    public FallenLegionBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (!m_actor.AIAPDecision)
        {
            m_deathblowThreshold = Random.Range(0, 100);
            m_blockThreshold = Random.Range(0, 100);

            m_actor.AIActionPoint = Random.Range(1, 4);

            m_actor.AIAPDecision = true;
        }
        else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            // Skill1Release needs ActionPoint at exactly 100, so a deathblow roll of 70–99 with
            // any other ActionPoint gives LinkAttack.
            if (m_actor.ActionPoint == 100 && m_deathblowThreshold >= 50)
            {
                m_actor.SetState(StateTypes.Skill1Release);
            }
            else if (m_deathblowThreshold >= 70)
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
        else if (m_actor == m_actor.GetFrontmostActor(true))
        {
            if (m_actor.GetActors(true).Count > 2 && m_blockThreshold >= 70)
            {
                // Zeroing the block roll means the coroutine starts at most once per reroll.
                m_actor.StartCoroutine("AIBlock");
                m_blockThreshold = 0;
            }
        }
        
    }
}
