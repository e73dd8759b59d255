/*
 * Final boss AI for a squire-type enemy. Each tick it turns Paralysis into Charged and Regen, then
 * answers perfect blocks with a counter before any ATB check. With ATB at 300 or more and no
 * pending Decision, it first completes a pending crescent-moon follow-up. Otherwise it acts by
 * health phase (at or below 0.5, at or below 0.7, or above). Each phase applies its own buff once
 * through the Block state and then rolls for a skill or a basic input.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SquireFinalBossBehaviour : AIBehaviour
{
    /// <summary>
    /// Minimum ATB for the next BasicInput; it starts at 0 and is set to 100, 200 or 300 after an
    /// input that leaves ATB below 200.
    /// </summary>
    private int currentAPDecision;
    /// <summary>
    /// Allows at most one counter reaction until it is cleared at the end of a full decision pass
    /// or in the high-health phase.
    /// </summary>
    public bool counterUsed;
    /// <summary>
    /// Set after some Skill1 casts, so the next decision pass charges into SquireSuperComboState
    /// instead of rolling.
    /// </summary>
    public bool crescentMoonUsed;
    public SquireFinalBossBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.SquireSuperComboState, new SquireSuperComboState(m_actor));
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
        counterUsed = false;
        crescentMoonUsed = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Paralysis is removed in the same tick it is seen, so it never stops this boss; it only
        // grants Charged and Regen.
        if (m_actor.Traits.ContainsKey(TraitTypes.Paralysis))
        {
            BattleManager.Instance.ShowSkillName("d_Static_Field\uFEFF", m_actor.IsEnemy);
            BattleManager.Instance.ConcentrateEffect(m_actor);
            m_actor.AddOrUpdateTraits(TraitTypes.Charged, 3, 100);
            m_actor.AddOrUpdateTraits(TraitTypes.Regen, 5, 100);
            m_actor.RemoveTraits(TraitTypes.Paralysis);
        }



        // PerfectBlocked above 3 (for example 4) triggers Skill3Cast directly, while 1 to 3
        // charges into a Counter; both drop Defenseless, and neither waits for ATB.
        if (PerfectBlocked > 3 && !counterUsed)//if the player perfect blocks,
        {
            PerfectBlocked = 0;
            counterUsed = true;
            m_actor.SetState(StateTypes.Skill3Cast);
            m_actor.RemoveTraits(TraitTypes.Defenseless);

        }
        else if (PerfectBlocked > 0 && !counterUsed)
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState=StateTypes.Counter;
            // The cast above requires the Preparation entry to be a ChargeState, or it throws
            // InvalidCastException.
            m_actor.SetState(StateTypes.Preparation);
            m_actor.RemoveTraits(TraitTypes.Defenseless);
            counterUsed = true;
        }




        

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // The follow-up spends the whole ATB and returns early, so PerfectBlocked and counterUsed
        // are not reset on this pass.
        if (crescentMoonUsed)
        {

            m_actor.CurrentATBPercentage = 0;
            Decision = true;
            crescentMoonUsed = false;

            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState=StateTypes.SquireSuperComboState;
            m_actor.SetState(StateTypes.Preparation);
            return;

        }

        // The 0.5 check comes first, so a health of 0.4 uses this phase and never the 0.7 one.
        if (m_actor.HealthPercentage <= 0.5)
        {

            int randomVal1 = UnityEngine.Random.Range(0, 100);
            if (!m_actor.Traits.ContainsKey(TraitTypes.Sharpshooter))
            {
                // A later SetState in the same pass follows this Block when the roll is above 40,
                // so the buff and an attack can share one tick.
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Bywrinish_Spirit", m_actor.IsEnemy);
                BattleManager.Instance.RageEffect(m_actor);
                AudioController.Play("generic_buff");
                m_actor.AddOrUpdateTraits(TraitTypes.Sharpshooter, 10f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Hawkeye, 10f, 100);
            }
            // Rolls 71 to 99 cast Skill1, and a second roll of 34 to 99 (66 of 100) queues the
            // crescent-moon follow-up; rolls 41 to 70 cast Skill2.
            if (randomVal1 > 70)
            {
                m_actor.CurrentATBPercentage = 0;
                Decision = true;
                m_actor.SetState(StateTypes.Skill1Cast);
                int randomVal2 = UnityEngine.Random.Range(0, 100);
                if (randomVal2 > 33)
                {
                    crescentMoonUsed = true;
                }
            }
            else if (randomVal1 > 40)
            {
                m_actor.CurrentATBPercentage = 0;
                Decision = true;
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                //Already decided to attack, will attack within current AP, and reset the decision AP
                currentAPDecision = 0;
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200f)
                {
                    // Range(0, 3) returns 0, 1 or 2, so the next threshold is 100, 200 or 300; for
                    // example 1 gives 200.
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }

            }
        }
        else if (m_actor.HealthPercentage <= 0.7)
        {

            int randomVal1 = UnityEngine.Random.Range(0, 100);
            // Below 0.7 but above 0.5 there is no Skill2 branch, and the crescent-moon chance is
            // 49 of 100 (51 to 99).
            if (!m_actor.Traits.ContainsKey(TraitTypes.Haste))
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Mortynn_Meld", m_actor.IsEnemy);
                AudioController.Play("accela");
                BattleManager.Instance.AccelaEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Haste, 10f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Rend, 10f, 100);
            }
            if (randomVal1 > 70)
            {
                m_actor.CurrentATBPercentage = 0;
                Decision = true;
                m_actor.SetState(StateTypes.Skill1Cast);
                int randomVal2 = UnityEngine.Random.Range(0, 100);
                if (randomVal2 > 50)
                {
                    crescentMoonUsed = true;
                }

            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                //Already decided to attack, will attack within current AP, and reset the decision AP
                currentAPDecision = 0;
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200f)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }

            }
        }
        else
        {
            int randomVal2 = UnityEngine.Random.Range(0, 100);
            // At high health counters are re-armed every pass, and because the buff uses else-if,
            // the tick that applies Coatburn does no attack roll.
            counterUsed = false;
            if (!m_actor.Traits.ContainsKey(TraitTypes.Coatburn))
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Inner_Fire", m_actor.IsEnemy);
                AudioController.Play("infernofist");
                BattleManager.Instance.CoatBurnEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, 10f, 100);
            }
            else if (randomVal2 > 70)
            {
                m_actor.CurrentATBPercentage = 0;
                Decision = true;
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                //Already decided to attack, will attack within current AP, and reset the decision AP
                currentAPDecision = 0;
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200f)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }

            }


        }

        // A pass that ends here clears the block count and counter lock, so perfect blocks only
        // count toward the next decision.
        PerfectBlocked = 0;
        counterUsed = false;
        BattleManager.Instance.CurrentAttacker = m_actor;

    }
}
