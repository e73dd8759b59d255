/*
 * Runs a goblin leader that waits for 300 ATB. While other enemies are on the field it uses
 * GetRandomAction with 60, 100 and Skill1Cast. Once alone, it takes a basic action and resets ATB
 * to zero.
 */
using UnityEngine;

public class GoblinLeaderBehaviour : AIBehaviour
{
    public GoblinLeaderBehaviour(Actor actor) : base(actor)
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
        if(BattleManager.Instance.Enemies.Count > 1)
        {
            m_actor.SetState(GetRandomAction(60, 100, StateTypes.Skill1Cast));
        }
        else
        {
            m_actor.BasicInput();
            m_actor.CurrentATBPercentage = 0;
        }
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
