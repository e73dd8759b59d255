/*
 * Drives a crystaling: when ATB reaches 300 and no decision is pending, it rolls 0–99, attacks
 * directly on 71–99 and otherwise charges into a Combo, then empties ATB and registers itself as
 * the current attacker.
 */
using UnityEngine;

public class CrystalingBehaviour : AIBehaviour
{
    public CrystalingBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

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
        int chance = Random.Range(0, 100);
        if (chance > 70)
        {
            m_actor.SetState(StateTypes.Attack, m_actor);
        }
        else
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = (StateTypes.Combo);
            m_actor.SetState(StateTypes.Preparation);
        }
        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
