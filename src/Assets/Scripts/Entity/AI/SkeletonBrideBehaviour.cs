/*
 * Chooses this enemy actor's next action once its ATB reaches 300. After a choice, the Decision
 * flag blocks further choices until the actor is Idle again. A fallen party member triggers
 * Skill1Cast when this actor has Revivable; otherwise a random roll picks the action.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SkeletonBrideBehaviour : AIBehaviour
{
    public SkeletonBrideBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        var party = m_actor.GetActors(true);
        // Returning to Idle means the last chosen action has finished, so a new choice is allowed
        // from this tick on.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        if (party.Count > 0)
        {
            for (int i = 0; i < party.Count; i++)
            {
                // The Revivable check is on this actor's own traits, so without it fallen allies
                // are ignored and the random roll below decides.
                if (party[i].HealthPercentage <= 0f && m_actor.Traits.ContainsKey(TraitTypes.Revivable))
                {
                    m_actor.SetState(StateTypes.Skill1Cast);
                    m_actor.CurrentATBPercentage = 0;
                    Decision = true;
                    BattleManager.Instance.CurrentAttacker = m_actor;
                    return;
                }
            }
        }

        int randomVal = UnityEngine.Random.Range(0, 100);
        // Range(0, 100) returns 0 to 99, so only 71 to 99 (29 of 100 values) lands here; even then
        // an empty party falls back to the random action.
        if (randomVal > 70)
        {

            if (party.Count > 0)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else
            {
                m_actor.SetState(GetRandomAction(0, 60, StateTypes.Finisher));
            }
        }
        else
        {
            m_actor.SetState(GetRandomAction(0, 60, StateTypes.Finisher));
        }
        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
