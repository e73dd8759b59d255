using UnityEngine;

// Bacca: as the other named foes (CultRitualistBossBehaviour, PlacidusBehaviour), on a full gauge casts its skill
// more often as its health drops, else attacks.
public class BaccaBehaviour : AIBehaviour
{
    public BaccaBehaviour(Actor actor) : base(actor)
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

        int chance = Random.Range(0, 100);
        if (m_actor.States.ContainsKey(StateTypes.Skill1Cast) && chance > (m_actor.HealthPercentage <= 0.5f ? 70 : 80))
        {
            m_actor.SetState(StateTypes.Skill1Cast);
        }
        else
        {
            m_actor.BasicInput();
        }

        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
