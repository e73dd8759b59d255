/*
 * Maps the battle's ChainModifier onto a golem's armour. As the chain rises, tiers lower
 * ReductionModifier step by step and set a matching BreakPoint and recharge rate, and the top tier
 * adds Fragile instead. Once the chain falls below 1.01, Earthen Chainmail restores
 * ReductionModifier 0.9 and full BreakPoint. These tiers run every update before the turn logic,
 * which waits for 300 ATB and, at half health or less, replaces 40% of basic actions with
 * Skill1Cast.
 */
using System;
using UnityEngine;

public class GigaGolemBehaviour : AIBehaviour
{
    /// <summary>
    /// Any chain of 1.01 or more sets this false. The recovery runs only on an update where the
    /// chain has fallen back and this is still false, so it fires once per chain.
    /// </summary>
    private bool hasChainmail;

    public GigaGolemBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));

        m_actor.AIAPDecision = true;
        hasChainmail = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Tiers are tested from highest to lowest. Example: at ChainModifier 1.16 with
        // ReductionModifier 0.9, the 1.20 and 1.18 tests fail and the 1.15 tier sets 0.45. On
        // later updates at 1.16, 0.45 fails every remaining ReductionModifier test and only the
        // 1.01 branch runs. A jump straight to 1.16 also skips the 0.75 and 0.6 tiers.
        if(BattleManager.Instance.ChainModifier > 1.20f && !m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            BattleManager.Instance.FragileTraitVFX(m_actor);
            AudioController.Play("fragile");
            m_actor.AddOrUpdateTraits(TraitTypes.Fragile, -1f, 100, true);
            m_actor.BreakPointRechargeRate = 75f;
            // Fragile uses a recharge rate of 75 and a BreakPoint of 20% instead of the 1000 rate
            // used by the other tiers.
            m_actor.BreakPoint = m_actor.MaxBreakPoint * 0.20f;
            hasChainmail = false;
        }
        else if(BattleManager.Instance.ChainModifier > 1.18f && m_actor.ReductionModifier > 0.3)
        {
            m_actor.ReductionModifier = 0.3f;
            BattleManager.Instance.WeakHitEffect(m_actor);
            BattleManager.Instance.RockShatterEffect(m_actor);
            AudioController.Play("rock_shatter");
            Debug.Log("30% armor ");
            m_actor.BreakPointRechargeRate = 1000f;
            m_actor.BreakPoint = m_actor.MaxBreakPoint * 0.30f;
            hasChainmail = false;
        }
        else if (BattleManager.Instance.ChainModifier > 1.15f && m_actor.ReductionModifier > 0.45)
        {
            m_actor.ReductionModifier = 0.45f;
            BattleManager.Instance.WeakHitEffect(m_actor);
            BattleManager.Instance.RockShatterEffect(m_actor);
            AudioController.Play("rock_shatter");
            Debug.Log("45% armor ");
            m_actor.BreakPointRechargeRate = 1000f;
            m_actor.BreakPoint = m_actor.MaxBreakPoint * 0.45f;
            hasChainmail = false;
        }
        else if(BattleManager.Instance.ChainModifier > 1.12f && m_actor.ReductionModifier > 0.6)
        {
            m_actor.ReductionModifier = 0.6f;
            BattleManager.Instance.WeakHitEffect(m_actor);
            BattleManager.Instance.RockShatterEffect(m_actor);
            AudioController.Play("rock_shatter");
            Debug.Log("60% armor ");
            m_actor.BreakPointRechargeRate = 1000f;
            // Unlike the other tiers, this one sets BreakPoint to the full maximum.
            m_actor.BreakPoint = m_actor.MaxBreakPoint;
            hasChainmail = false;
        }
        else if (BattleManager.Instance.ChainModifier > 1.05f && m_actor.ReductionModifier > 0.75f)
        {
            m_actor.ReductionModifier = 0.75f;
            BattleManager.Instance.WeakHitEffect(m_actor);
            BattleManager.Instance.RockShatterEffect(m_actor);
            AudioController.Play("rock_shatter");
            Debug.Log("75% armor ");
            m_actor.BreakPointRechargeRate = 1000f;
            m_actor.BreakPoint = m_actor.MaxBreakPoint * 0.75f;
            hasChainmail = false;
        }
        else if (BattleManager.Instance.ChainModifier >= 1.01f)
        {
            hasChainmail = false;
        }
        else if(BattleManager.Instance.ChainModifier <= 1.02 && !hasChainmail)
        {
            BattleManager.Instance.ShowSkillName("d_Earthen_Chainmail", m_actor.IsEnemy);
            m_actor.SetUnloopedAnimation (m_actor.SpineAnimationList.Skill1, StateTypes.Idle);
            BattleManager.Instance.RockRecoverEffect(m_actor);
            m_actor.ReductionModifier = 0.9f;
            m_actor.sb.ShowText("h_chainbroken", Color.yellow, 1f);
            BattleManager.Instance.PerfectBlockEnemyEffect(m_actor, new Vector3(0,0,0));
            m_actor.RemoveTraits(TraitTypes.Fragile);
            AudioController.Play("rock_shatter");
            AudioController.Play("deathblow_charge02");
            m_actor.BreakPointRechargeRate = 1000f;
            m_actor.BreakPoint = m_actor.MaxBreakPoint ;
            hasChainmail = true;
        }
        

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }
        // Rolls of 60 to 99, a 40 in 100 chance, choose Skill1Cast.
        if (m_actor.HealthPercentage <= 0.5f)
        {
            int chanceAttack = (UnityEngine.Random.Range(0, 100));

            if(chanceAttack >= 60)
            { 
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else
                m_actor.BasicInput();
        }
        else
        m_actor.BasicInput();

        Decision = true;
        // ATB is zeroed after every action, so each turn waits a full 300 again.
        m_actor.CurrentATBPercentage = 0f;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
