/*
 * Runs a gladiator that counters once when it becomes Defenseless. It enters Adrenaline Rush
 * (Berserk, Bleeding, ATB recharge 128) automatically at 25% health, or by chance as it loses
 * health. Turns need 100 ATB: 39% go to Skill1Cast, a health-scaled share to Adrenaline Rush, and
 * the rest to a basic action.
 */
using System;
using UnityEngine;

public class GladiatorBehaviour : AIBehaviour
{
    /// <summary>
    /// Only the basic action branch clears this, so the counter is available again only after a
    /// basic action.
    /// </summary>
    private bool counterUsed;

    public GladiatorBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        counterUsed = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.HealthPercentage <= 0.25 && !m_actor.Traits.ContainsKey(TraitTypes.Berserk))
        {
            BattleManager.Instance.ShowSkillName("d_Adrenaline_Rush", m_actor.IsEnemy);
            m_actor.AddOrUpdateTraits(TraitTypes.Berserk, -1f, 100);
            m_actor.AddOrUpdateTraits(TraitTypes.Bleeding, -1f, 100);
            m_actor.ATBRechargeRate = 128;
        }

        // The counter skips the ATB gate and the Idle check entirely.
        if(m_actor.Traits.ContainsKey(TraitTypes.Defenseless) && !counterUsed)
        {
            m_actor.SetState(StateTypes.Counter);
            m_actor.RemoveTraits(TraitTypes.Defenseless);
            counterUsed = true;
            Decision = true;
            return;
        }
        
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100f)
        {
            return;
        }

        int chanceAction = UnityEngine.Random.Range(0, 100);

        // Rolls of 61 to 99 choose Skill1Cast. Below that, Adrenaline Rush needs a roll under
        // floor((1 - health) * 35). For example, at half health the limit is 17, so rolls of 0 to
        // 16 trigger it.
        if (chanceAction > 60)
        {
            m_actor.SetState(StateTypes.Skill1Cast);
        }
        else if (chanceAction < Mathf.FloorToInt((1 - m_actor.HealthPercentage) * 35)
        && !m_actor.Traits.ContainsKey(TraitTypes.Berserk))
        {
            BattleManager.Instance.ShowSkillName("d_Adrenaline_Rush", m_actor.IsEnemy);
            m_actor.AddOrUpdateTraits(TraitTypes.Berserk, -1f, 100);
            m_actor.AddOrUpdateTraits(TraitTypes.Bleeding, -1f, 100);
            m_actor.ATBRechargeRate = 128;
        }
        else
        {
            m_actor.BasicInput();
            counterUsed = false;
        }
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
