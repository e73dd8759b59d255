/*
 * Each tick waits for a full gauge (300), picks one action, then holds Decision until the actor is
 * back in Idle, so one gauge gives one action.
 */
using UnityEngine;

// CaptainSoldierShieldA: as SoldierShieldABossBehaviour, casts its skill while troops stand beside it, else fights.
public class CaptainShieldABehaviour : AIBehaviour
{
    public CaptainShieldABehaviour(Actor actor) : base(actor)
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

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // Random.Range(0, 100) gives 0 to 99, so the roll passes for 61 to 99: 39 chances in 100.
        if (BattleManager.Instance.Enemies.Count > 1 && m_actor.States.ContainsKey(StateTypes.Skill1Cast) && Random.Range(0, 100) > 60)
        {
            m_actor.SetState(StateTypes.Skill1Cast);
        }
        else
        {
            m_actor.BasicInput();
        }

        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
