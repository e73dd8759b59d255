/*
 * Chooses the ritualist boss's action once ATB reaches 300: a roll of 0–99 picks Skill1Cast,
 * Skill2Cast or BasicInput, and health and the size of BattleManager.Instance.Enemies shift the
 * odds. Decision then holds until the boss is back in Idle.
 */
using UnityEngine;

public class CultRitualistBossBehaviour : AIBehaviour
{
    public CultRitualistBossBehaviour(Actor actor) : base(actor)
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
        // At half health or less, 71–99 casts Skill1, 31–70 casts Skill2 when there are at most 2
        // enemies, and any other roll gives a basic input.
        if (m_actor.HealthPercentage <= 0.5)
        {
            if (chance > 70)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (chance > 30 && BattleManager.Instance.Enemies.Count <= 2)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                m_actor.BasicInput();
            }
        }
        else
        {
            // Above half health, Skill1 needs 81–99, and Skill2 needs 61–80 with at most 1 enemy.
            if (chance > 80)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (chance > 60 && BattleManager.Instance.Enemies.Count <= 1)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                m_actor.BasicInput();
            }
        }

        BattleManager.Instance.CurrentAttacker = m_actor;
        Decision = true;
    }
}
