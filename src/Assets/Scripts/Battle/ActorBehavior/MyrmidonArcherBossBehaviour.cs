/*
 * Chooses actions for an archer boss through BehaviourUpdate, which the constructor installs as
 * the State delegate. A Seal trait is handled on every tick before anything else. A regular action
 * is picked at most once per return to Idle, and only with ATB of at least 100. Falling health
 * adds coat buffs and widens the skill choices. regularAttackCount and currentAPDecision carry
 * state between decisions and pace Skill1Cast and basic attacks.
 */
using UnityEngine;

public class MyrmidonArcherBossBehaviour : AIBehaviour
{
    /// <summary>
    /// Counts decisions since the last Skill1Cast. The two lower health tiers allow Skill1Cast only
    /// once this reaches 3, and picking Skill1Cast resets it to 0.
    /// </summary>
    int regularAttackCount;
    /// <summary>
    /// ATB a basic attack needs before it fires. It is always 100, 200 or 300, because Unity's
    /// integer Random.Range(0, 3) returns 0 to 2.
    /// </summary>
    int currentAPDecision;

    public MyrmidonArcherBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;

        regularAttackCount = 0;
        currentAPDecision = (Random.Range(0, 3)+1) * 100; 
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Runs ahead of the ATB gate, so a Seal is answered even mid-action. The boss takes 1
        // Impale damage from itself, gains Coatweak and loses Seal, so this block stays quiet
        // until Seal is applied again.
        if (m_actor.Traits.ContainsKey(TraitTypes.Seal))
        {
            BattleManager.Instance.ShowSkillName("d_Detox", m_actor.IsEnemy);
            m_actor.SetState(StateTypes.Flinch);
            m_actor.sb.ShowText("h_extraDamage", Color.yellow);
            m_actor.GetDamage(m_actor, 1, attackType: AttackType.Impale);
            
            m_actor.AddOrUpdateTraits(TraitTypes.Coatweak, 10, 100, false);
            BattleManager.Instance.CoatWeakEffect(m_actor);
            m_actor.RemoveTraits(TraitTypes.Seal);
            
            // Blocks a regular action this tick, unless the Idle check below clears Decision again
            // because the current state is still Idle.
            Decision = true;
        }

        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100)
        {
            return;
        }

        // The three coat checks are independent. A boss at 25% health with none of the traits runs
        // all three in one tick, and each sets Block. Each buff returns only after its trait is
        // gone.
        if (m_actor.HealthPercentage <= 0.9 && !m_actor.Traits.ContainsKey(TraitTypes.Coatvenom))
        {
            m_actor.SetState(StateTypes.Block);
            BattleManager.Instance.ShowSkillName("d_Slithe_Venom", m_actor.IsEnemy);
            
            m_actor.AddOrUpdateTraits(TraitTypes.Coatvenom, 10, 100, false);
            BattleManager.Instance.CoatVenomEffect(m_actor);
        }
        if (m_actor.HealthPercentage <= 0.6 && !m_actor.Traits.ContainsKey(TraitTypes.Coatburn))
        {
            m_actor.SetState(StateTypes.Block);
            BattleManager.Instance.ShowSkillName("d_Infernal_Arrows", m_actor.IsEnemy);

            m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, 8, 100, false);
            m_actor.AddOrUpdateTraits(TraitTypes.Charged, 8, 100, true);
            BattleManager.Instance.CoatBurnEffect(m_actor);
        }
        if (m_actor.HealthPercentage <= 0.3 && !m_actor.Traits.ContainsKey(TraitTypes.CoatCripple))
        {
            m_actor.SetState(StateTypes.Block);
            BattleManager.Instance.ShowSkillName("d_Manticore_Toxin", m_actor.IsEnemy);

            m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, 7, 100, false);
            m_actor.AddOrUpdateTraits(TraitTypes.Sharpshooter, 7, 100, false);
            BattleManager.Instance.CoatCrippleEffect(m_actor);
        }

        int randomNumber = Random.Range(0, 100);

        // With regularAttackCount at 3 or more, rolls 61-99 give Skill1Cast, 41-60 Skill3Cast and
        // 0-40 the basic branch. Below 3, rolls 71-99 give Skill2Cast, 41-70 Skill3Cast and 0-40
        // the basic branch.
        if (m_actor.HealthPercentage <= 0.6)
        {
            if (randomNumber > 60 && regularAttackCount >= 3)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                regularAttackCount = 0;
            }
            else if (randomNumber > 70)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
                regularAttackCount++;
            }
            else if (randomNumber > 40)
            {
                m_actor.SetState(StateTypes.Skill3Cast);
                regularAttackCount++;
            }
            else
            {
                // For example, ATB 150 against a currentAPDecision of 200 skips BasicInput.
                // regularAttackCount still rises and Decision is still set below.
                if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    currentAPDecision = 0;

                    Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                    m_actor.BasicInput();

                    if(m_actor.CurrentATBPercentage < 200f)
                    {
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                        Debug.Log("New AP Decision" + currentAPDecision);
                    }
                    
                }

                regularAttackCount++;
            }
        }
        else if (m_actor.HealthPercentage <= 0.8)
        {
            if (randomNumber > 60 && regularAttackCount >= 3)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                regularAttackCount = 0;
            }
            else
            {
                if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    currentAPDecision = 0;

                    Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                    m_actor.BasicInput();

                    if (m_actor.CurrentATBPercentage < 200f)
                    {
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                        Debug.Log("New AP Decision" + currentAPDecision);
                    }

                }

                regularAttackCount++;
            }
        }
        else
        {
            if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;

                Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                m_actor.BasicInput();

                if (m_actor.CurrentATBPercentage < 200f)
                {
                    currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                    Debug.Log("New AP Decision" + currentAPDecision);
                }

            }

            regularAttackCount++;
        }


        Decision = true;
        // Rerolled after every decision, so the next basic attack faces a fresh 100, 200 or 300
        // threshold whatever the branches set.
        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
