/*
 * Runs a goblin swordsman that rolls 0 to 99 once it has 100 ATB. It uses Skill1Cast on 1 to 30
 * unless Charged, takes a basic action on 31 to 60, and otherwise goes back to Idle.
 */
using System;
using UnityEngine;

public class GoblinSwordBehaviour : AIBehaviour
{
    public GoblinSwordBehaviour(Actor actor) : base(actor)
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

        int chanceAction = UnityEngine.Random.Range(0, 100);

        if (chanceAction > 0 && chanceAction <= 30 && !m_actor.Traits.ContainsKey(TraitTypes.Charged))
        {
            // Skill1Cast is followed at once by zeroing ATB and setting Idle.
            m_actor.SetState(StateTypes.Skill1Cast);
            m_actor.CurrentATBPercentage = 0;
            m_actor.SetState(StateTypes.Idle);
        }
        else if(chanceAction > 30 && chanceAction <= 60)
        {
            m_actor.BasicInput();
        }
        else
        {
            // ATB is left untouched here. If the actor is then in Idle, the next update clears
            // Decision and the roll repeats.
            m_actor.SetState(StateTypes.Idle);
        }

        Decision = true;
    }
}
