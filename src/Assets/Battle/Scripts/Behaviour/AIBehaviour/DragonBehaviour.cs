/*
 * Drives the dragon: once ATB reaches 300 with no pending decision, it enters the state returned
 * by GetRandomAction, passing 30 as the first argument at half health or less and 0 above that. It
 * then holds Decision until it is Idle again.
 */
using UnityEngine;

public class DragonBehaviour : AIBehaviour
{
    public DragonBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState ==
            (BehaviourState)m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300)
            return;

        if (m_actor.HealthPercentage <= 0.5)
        {
            m_actor.SetState(GetRandomAction(30, 60, StateTypes.Finisher));
        }
        else
        {
            m_actor.SetState(GetRandomAction(0, 60, StateTypes.Finisher));
        }
        
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }  
}
