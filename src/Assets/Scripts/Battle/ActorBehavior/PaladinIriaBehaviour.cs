/*
 * Picks this AI actor's next action once its ATB reaches 100 and no earlier decision is pending.
 * The constructor adds the extra states the actor can enter and sets BehaviourUpdate as the
 * behaviour's State callback. Health below half selects the aggressive table, otherwise the
 * defensive one, and a random roll picks within it. currentAPDecision carries over between turns,
 * so a basic attack can take several full bars to build up.
 */
using UnityEngine;

public class PaladinIriaBehaviour : AIBehaviour
{
    /// <summary>
    /// ATB still needed before the next basic attack. At 0 the attack happens at once; after an
    /// attack it is set to 100, 200 or 300, and each turn that does not attack lowers it by that
    /// turn's ATB.
    /// </summary>
    int currentAPDecision;
    public PaladinIriaBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.PaladinShieldState, new PaladinShieldState(m_actor));
        m_actor.States.Add(StateTypes.PaladinChargeState, new PaladinChargeState(m_actor));

        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Returning to Idle ends the previous action, so a new decision is allowed.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100)
        {
            return;
        }

        if (m_actor.HealthPercentage < 0.5f) // Aggressive
        {
            int randomNumber = Random.Range(0, 100);

            // Rolls 76–99 (24 in 100) try a basic attack, 61–75 charge into a combo, and 0–60
            // enter the charge state.
            if (randomNumber > 75)
            {
                if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    currentAPDecision = 0;

                    m_actor.BasicInput();
                    if (m_actor.CurrentATBPercentage < 200f)
                    {
                        // Integer Random.Range excludes its max, so this gives 100, 200 or 300.
                        // With 300 owed and 100 ATB per turn, the owed amount drops to 200, then
                        // 100, and the attack comes on the third turn.
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                    }

                }
                else
                {
                    currentAPDecision -= (int)m_actor.CurrentATBPercentage;
                }
            }
            else if (randomNumber > 60)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                m_actor.SetState(StateTypes.PaladinChargeState);
            }
        }
        else // Defensive    
        {
            int randomNumber = Random.Range(0, 100);

            // Rolls 61–99 (39 in 100) charge into a combo; the rest try a basic attack.
            if (randomNumber > 60)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;

                m_actor.BasicInput();
                if(m_actor.CurrentATBPercentage < 200f)
                {
                    currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                }
            }
            else
            {
                currentAPDecision -= (int)m_actor.CurrentATBPercentage;
            }
        }

        // ATB is spent on every decision, even when the turn only lowered currentAPDecision.
        // Decision then blocks new choices until Idle is reached again.
        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
