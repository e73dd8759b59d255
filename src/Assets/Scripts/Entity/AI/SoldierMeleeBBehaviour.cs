/*
 * Gives a soldier one action per 100 ATB once it is Idle again: usually a basic input, with a 25%
 * chance of casting Skill1 if it is not already Charged.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SoldierMeleeBBehaviour : AIBehaviour
{
    public SoldierMeleeBBehaviour(Actor actor)
        : base(actor)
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

        if (Decision || m_actor.CurrentATBPercentage < 100f)
        {
            return;
        }

        int randomVal = UnityEngine.Random.Range(0, 100);
        // Range(0, 100) yields 0–99, so 1–25 covers 25 of the 100 values.
        if (randomVal > 0 && randomVal <= 25)
        {

            if (!m_actor.Traits.ContainsKey(TraitTypes.Charged))
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                m_actor.SetState(StateTypes.Idle);
            }
            else
            {
                m_actor.BasicInput();
            }
        }
        else
        {
            m_actor.BasicInput();
        }

        m_actor.CurrentATBPercentage = 0;
        Decision = true;
    }
}
