/*
 * Controls a clone actor that gains a WraithSuicideState. On each BehaviourUpdate call it either
 * starts a charge into that suicide state, once health is at most 30% while idle, or starts a
 * combo whenever ATB reaches 300 with no pending decision.
 */
using System;
using UnityEngine;

public class WraithCloneBehaviour : AIBehaviour {
    public WraithCloneBehaviour(Actor actor) : base(actor) {
        State = new Action<float>(BehaviourUpdate);
        m_actor.States.Add(StateTypes.WraithSuicideState, new WraithSuicideState(m_actor));
        m_actor.AIAPDecision = true;

        Debug.Log("AI initialized!");
        Debug.Log("state:" + State);
    }

    public void BehaviourUpdate(float deltaTime) {

        // The suicide path skips the ATB check and leaves ATB unchanged; Range is set to 10 before
        // the charge begins.
        if(m_actor.HealthPercentage <= 0.3 && m_actor.CurrentState == m_actor.States[StateTypes.Idle]) {
            m_actor.Range = 10;
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.WraithSuicideState;
            m_actor.SetState(StateTypes.Preparation);
            Decision = true;
        }
        else {
            Debug.Log(m_actor.CurrentATBPercentage);
            if (m_actor.CurrentState == m_actor.States[StateTypes.Idle]) {
                Decision = false;
            }

            // Same gate as the combo path: Decision is cleared only on returning to Idle, and ATB
            // must reach 300.
            if (Decision || m_actor.CurrentATBPercentage < 300f) {
                Debug.Log("return!");
                return;
            }

            m_actor.SetState(StateTypes.Combo);

            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }

    }


}
