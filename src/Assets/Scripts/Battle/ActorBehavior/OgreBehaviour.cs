/*
 * Drives an ogre. The constructor registers its extra states, and BehaviourUpdate, the State
 * delegate, picks one action per return to Idle once ATB reaches 300. A perfect-block check runs
 * on every tick before that gate and can start a Preparation charge into a counter or super combo.
 * Most attacks tell the Preparation ChargeState, through AfterChargeState, which state follows the
 * charge. Health tiers at 45% and 80% choose between buffs, Skill1Cast and charged attacks.
 */
using UnityEngine;

public class OgreBehaviour : AIBehaviour
{
    public OgreBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.OgreSuperComboState, new OgreSuperComboState(m_actor));
        m_actor.States.Add(StateTypes.OgreCounterComboState, new OgreCounterComboState(m_actor));
        m_actor.States.Add(StateTypes.OgreFragileState, new OgreFragileState(m_actor));
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Checker for Super Combo / Counter state
        if (m_actor.HealthPercentage <= 0.2 && PerfectBlocked >= 1 && m_actor.specialAttackLoopCounter == 0)
        {
            PerfectBlocked = 0;
            m_actor.specialAttackLoopCounter = 1;
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.OgreSuperComboState;
            m_actor.SetState(StateTypes.Preparation);
        }
        else if (PerfectBlocked >= 1 && m_actor.specialAttackLoopCounter == 0)
        {
            PerfectBlocked = 0;
            m_actor.specialAttackLoopCounter = 1;
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.OgreCounterComboState;
            m_actor.SetState(StateTypes.Preparation);
        }

        // This rate is rewritten on every tick while Fragile is absent.
        if (!m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            m_actor.BreakPointRechargeRate = 20000;
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300)
        {
            return;
        }

        // Random.Range(0, 100) gives 0-99. In the lowest tier, rolls 66-99 buff, 46-65 cast
        // Skill1, 26-45 charge a super combo and 0-25 charge the GetRandomAction result.
        const int UPPER_THRESHOLD = 65, MID_THRESHOLD = 45, LOW_THRESHOLD = 25;

        if (m_actor.HealthPercentage <= 0.45) 
        {

            int randomNumber = Random.Range(0, 100);
            m_actor.specialAttackLoopCounter = 0;

            // If Armored is already present, the buff is skipped and rolls 66-99 fall through to
            // Skill1Cast. Skill1Cast then gets 54 of the 100 rolls.
            if (randomNumber > UPPER_THRESHOLD && !m_actor.Traits.ContainsKey(TraitTypes.Armored))
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Primal_Instinct", m_actor.IsEnemy);
                BattleManager.Instance.RageEffect(m_actor);
                AudioController.Play("generic_buff");

                m_actor.AddOrUpdateTraits(TraitTypes.CoatOffguard, 15, 100, false);
                m_actor.AddOrUpdateTraits(TraitTypes.Armored, 15, 100, false);
            }
            else if (randomNumber > MID_THRESHOLD)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if(randomNumber > LOW_THRESHOLD)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState =
                StateTypes.OgreSuperComboState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState =
                GetRandomAction(0, 60, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else if (m_actor.HealthPercentage <= 0.8) 
        {
            int randomNumber = Random.Range(0, 100);
            m_actor.specialAttackLoopCounter = 0;

            // The same fall-through applies here: with Haste present, rolls 71-99 also reach
            // Skill1Cast through the MID_THRESHOLD test.
            if (randomNumber > 70 && !m_actor.Traits.ContainsKey(TraitTypes.Haste))
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Accela", m_actor.IsEnemy);
                
                
                AudioController.Play("accela");
                BattleManager.Instance.AccelaEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Haste, 10, 100, false);
                
            }
            else if (randomNumber > MID_THRESHOLD)
                m_actor.SetState(StateTypes.Skill1Cast);
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 60, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else 
        {
            // Above 80% health, rolls 71-99 add CoatCripple if that trait is absent, and
            // everything else charges into Combo.
            m_actor.specialAttackLoopCounter = 0;
            int randomNumber = Random.Range(0, 100);
            m_actor.specialAttackLoopCounter = 0;

            if (randomNumber > 70 && !m_actor.Traits.ContainsKey(TraitTypes.CoatCripple))
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Brute_Strength", m_actor.IsEnemy);

                AudioController.Play("generic_buff");
                BattleManager.Instance.CoatCrippleEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, 10, 100, false);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                m_actor.SetState(StateTypes.Preparation);
            }
        }

        // Zeroing ATB means the next decision needs a fresh 300. Zeroing PerfectBlocked discards
        // blocks counted before this decision, so they cannot trigger the counter above.
        m_actor.CurrentATBPercentage = 0;
        PerfectBlocked = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
