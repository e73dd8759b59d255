/*
 * Boss AI driven by action points rather than an ATB threshold. When AIAPDecision is clear, it
 * rolls a link-attack chance and the number of action points to wait for. It then spends them on a
 * link attack or basic input whenever the actor is cancellable. Once AIActionPoint reaches 0 the
 * flag clears, and the next update rolls again.
 */
using System;
using UnityEngine;

public class WinchesterBossBehaviour : AIBehaviour
{
    private int m_linkattackThreshold;
    private bool deathblowTriggered;

    public WinchesterBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        deathblowTriggered = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Latched so that a deathblow seen between rolls fires Skill1Release at the next roll.
        if (BattleManager.Instance.isDeathblow)
        {
            deathblowTriggered = true;
        }

        if (!m_actor.AIAPDecision)
        {
            m_linkattackThreshold = UnityEngine.Random.Range(0, 100);
            
            m_actor.AIAPDecision = true;

            if (m_actor.HealthPercentage < 0.4f)
                m_actor.AIActionPoint = UnityEngine.Random.Range(2, 4);

            else
                m_actor.AIActionPoint = UnityEngine.Random.Range(1, 4);

            if (deathblowTriggered)
            {
                m_actor.SetState(StateTypes.Skill1Release);
                deathblowTriggered = false;
            }
            
        }
        else if (m_actor.HealthPercentage < 0.50f && m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            if (m_linkattackThreshold >= 50)
                m_actor.SetState(StateTypes.LinkAttack);

            else
                m_actor.BasicInput();
        }
        else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0)
        {
            if (m_linkattackThreshold >= 75)
                m_actor.SetState(StateTypes.LinkAttack);

            else
                m_actor.BasicInput();
        }
        else if (m_actor.AIActionPoint == 0)
        {
            m_actor.AIAPDecision = false;
        }
    }


    
}
