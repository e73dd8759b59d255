using UnityEngine;

// CaptainSoldierSpellA/B: as LegionSpellCaptainBehaviour, on a full gauge casts its spell the likelier the more it is hurt, else attacks.
public class CaptainSoldierSpellBehaviour : AIBehaviour
{
    public CaptainSoldierSpellBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // Acts only when no decision is pending and the gauge is at 300 or more. Returning to Idle
        // clears the pending decision.
        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // Random.Range(0, 100) yields 0-99, so at 40% health 59 of 100 rolls cast. At full health
        // it never casts.
        if (m_actor.States.ContainsKey(StateTypes.Skill1Cast) && Random.Range(0, 100) > m_actor.HealthPercentage * 100)
        {
            m_actor.SetState(StateTypes.Skill1Cast);
        }
        else
        {
            m_actor.BasicInput();
        }

        Decision = true;
        m_actor.CurrentATBPercentage = 0;
    }
}
