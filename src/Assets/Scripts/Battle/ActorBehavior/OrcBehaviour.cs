/*
 * Drives an orc. The constructor registers Break and WakeUpAttack, installs a WalkCastState for
 * Skill1Cast, and removes Fragile on break through OnBreak. BehaviourUpdate, the State delegate,
 * decides once per return to Idle with ATB of at least 300 and then zeroes ATB. Below 50% health
 * it may take the Skill1Cast-based random action while GetActors(false) returns anyone; otherwise
 * it charges through Preparation.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrcBehaviour : AIBehaviour
{
    public OrcBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;

        // An existing Skill1Cast entry is replaced with 20f, while a missing one is added with
        // 35f. The value therefore depends on whether the actor already had the state.
        if (m_actor.States.ContainsKey(StateTypes.Skill1Cast))
        {
            m_actor.States[StateTypes.Skill1Cast] = new WalkCastState(m_actor, StateTypes.Finisher, 20f);
        } 
        else
        {
            m_actor.States.Add(StateTypes.Skill1Cast, new WalkCastState(m_actor, StateTypes.Finisher, 35f));
        }
        m_actor.OnBreak = delegate
        {
            m_actor.RemoveTraits(TraitTypes.Fragile);
        };
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }
        if (Decision || m_actor.CurrentATBPercentage < 300)
        {
            return;
        }

        if (m_actor.HealthPercentage <= 0.3)
        {
            int randomNumber = Random.Range(0, 100);
            m_actor.BreakPointRechargeRate = 30;

            List<Actor> aliveHeroes = m_actor.GetActors(false);

            Debug.Log("Enemies standing: " + aliveHeroes.Count);

            // Rolls of 30-99, 70 of 100, take the skill path when GetActors(false) is non-empty.
            // An empty list always falls back to the charged attack.
            if (randomNumber >= 30 && aliveHeroes.Count >= 1)
            {
                m_actor.SetState(GetRandomAction(61, 100, StateTypes.Skill1Cast));
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                    GetRandomAction(0, 40, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else if (m_actor.HealthPercentage <= 0.5)
        {
            int randomNumber = Random.Range(0, 100);
            m_actor.BreakPointRechargeRate = 30;

            List<Actor> aliveHeroes = m_actor.GetActors(false);

            Debug.Log("Enemies standing: " + aliveHeroes.Count);

            // Same as the lower tier, but only rolls 50-99 qualify, which is half of them.
            if (randomNumber >= 50 && aliveHeroes.Count >= 1)
            {
                m_actor.SetState(GetRandomAction(61, 100, StateTypes.Skill1Cast));
            } 
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState =
                    GetRandomAction(0, 40, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                GetRandomAction(0, 40, StateTypes.Finisher);
            m_actor.SetState(StateTypes.Preparation);
        }
        
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
        m_actor.CurrentATBPercentage = 0;
    }
}
