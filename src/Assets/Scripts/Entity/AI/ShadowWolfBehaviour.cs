/*
 * Drives a shadow wolf's turns from its ATB gauge. BehaviourUpdate, installed as the State
 * callback, acts only when the actor is back in Idle and has at least 300 ATB: it issues a basic
 * input and records how many actors GetActors(true) returns. On any later frame, a drop in that
 * count triggers Skill1Cast whether or not the ATB gate is open. Decision stays true until Idle
 * returns.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class ShadowWolfBehaviour : AIBehaviour
{
    private int currentAPDecision;
    private int allyCount;

    public ShadowWolfBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        // Rolls 100, 200 or 300, because Range(0, 3) returns 0 to 2.
        currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        List<Actor> enemyParty = m_actor.GetActors(true);

        // allyCount starts at 0, so this fires only after a basic input has stored a count. For
        // example, if 3 was stored and 2 are returned now, it casts Skill1 once and stores 2.
        if (allyCount > enemyParty.Count)
        {
            Debug.Log("Using Nightmare Cry");
            m_actor.SetState(StateTypes.Skill1Cast);
            allyCount = enemyParty.Count;
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        if (m_actor.CurrentATBPercentage >= currentAPDecision)
        {
            //Already decided to attack, will attack within current AP, and reset the decision AP
            currentAPDecision = 0;
            Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
            m_actor.BasicInput();
            List<Actor> party = m_actor.GetActors(true);
            allyCount = party.Count;
            if (m_actor.CurrentATBPercentage < 200f)
            {
                currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                Debug.Log("New AP Decision" + currentAPDecision);
            }
        }
        else
        {
            //Keep Waiting
            m_actor.SetState(StateTypes.Idle);
        }
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
