/*
 * Enemy AI that takes one action each time its ATB meter reaches a randomly rolled threshold of
 * 100, 200 or 300. Returning to Idle clears the Decision latch, and the ATB check gates the turn.
 * The actor then either charges into Skill1Cast through Preparation or makes a basic attack, and
 * the charged skill is likelier below half health. Every turn ends by zeroing ATB, latching
 * Decision and registering the actor as the battle's current attacker.
 */
using System;
public class SquireFirstBossBehaviour : AIBehaviour
{
    private int currentAPDecision;

    public SquireFirstBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, (BehaviourState)new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, (BehaviourState)new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
        // Range(0, 3) on ints yields 0, 1 or 2, so the threshold is 100, 200 or 300; a roll of 1
        // gives 200.
        currentAPDecision = (UnityEngine.Random.Range(0, 3)+1) * 100;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        if (Decision || m_actor.CurrentATBPercentage < currentAPDecision) return;

        if (m_actor.HealthPercentage < 0.50f)
        {
            int random = UnityEngine.Random.Range(0, 100);
            // Rolls of 66 to 99 pass, a 34 in 100 chance of the charged skill; above half health
            // the bar at 80 gives 19 in 100.
            if (random > 65)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Cast;
                m_actor.SetState(StateTypes.Preparation);
                m_actor.CurrentATBPercentage = 0;
                currentAPDecision = (UnityEngine.Random.Range(0, 3)+1) * 100;
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100; 
                }

            }
        }
        else
        {
            int random = UnityEngine.Random.Range(0, 100);

            if (random > 80)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Cast;
                m_actor.SetState(StateTypes.Preparation);
                m_actor.CurrentATBPercentage = 0;
                currentAPDecision = (UnityEngine.Random.Range(0, 3)+1) * 100;
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100; 
                }
            }
        }

        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;

    }

}
