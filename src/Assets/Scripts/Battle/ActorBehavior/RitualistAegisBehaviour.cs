/*
 * Keeps Aegis on the actor. Once per return to Idle with ATB of at least 300, it enters whatever
 * state GetRandomAction(0, 100, StateTypes.Finisher) returns.
 */
using UnityEngine;

public class RitualistAegisBehaviour : AIBehaviour
{
    public RitualistAegisBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Checked before the ATB gate, so a missing Aegis is re-applied at once, even mid-action.
        if (!m_actor.Traits.ContainsKey(TraitTypes.Aegis))
        {
            BattleManager.Instance.ShowSkillName("d_t_Vergone_Helm", m_actor.IsEnemy);

            BattleManager.Instance.CardEffect(m_actor);
            AudioController.Play("usecard");
            m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 9999, 100, true);
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300)
        {
            return;
        }

        m_actor.SetState(GetRandomAction(0, 100, StateTypes.Finisher));
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
