/*
 * Picks a spell for an underling each time it is Idle with at least 300 ATB, then zeroes ATB and
 * marks the decision as made.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SpellweaverUnderlingBehaviour : AIBehaviour
{

    public SpellweaverUnderlingBehaviour(Actor actor)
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

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        int randomVal1 = UnityEngine.Random.Range(0, 100);
        // If Hasted without a Shield trait, it always casts Skill3. Otherwise the 0–99 roll gives
        // Skill2 for 51–99 and Skill1 for 0–50, so in the first case the roll goes unused.
        if (m_actor.Traits.ContainsKey(TraitTypes.Haste) && !m_actor.Traits.ContainsKey(TraitTypes.Shield))
        {
            m_actor.SetState(StateTypes.Skill3Cast);
        }
        else
        {
            if (randomVal1 > 50)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
        }


        Decision = true;
        m_actor.CurrentATBPercentage = 0;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
