/*
 * Runs a gladiator boss that counters once when Defenseless and then picks a projectile level of 1
 * to 3 for its next skill. It uses Abyssal Might (Coatvenom and Sharpshooter for 5) with a chance
 * that grows as health falls. Turns need 100 ATB, and 39% go to a skill chosen by the projectile
 * level. Turns that neither take a skill nor trigger Abyssal Might are basic actions, which also
 * re-arm the counter.
 */
using System;
using UnityEngine;

public class GladiatorBossBehaviour : AIBehaviour
{
    private bool counterUsed;
    private bool adrenalineOn;
    /// <summary>
    /// Only a counter rerolls this level, and casting Skill3Cast at level 3 drops it back to 1.
    /// Without counters, the boss only uses Skill1Cast.
    /// </summary>
    private int projectile;


    public GladiatorBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        counterUsed = false;
        projectile = 1;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.Traits.ContainsKey(TraitTypes.Defenseless) && !counterUsed)
        {
            m_actor.SetState(StateTypes.Counter);
            m_actor.RemoveTraits(TraitTypes.Defenseless);
            counterUsed = true;
            projectile = UnityEngine.Random.Range(0, 3) + 1;
            Decision = true;
            return;
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // On any update where Berserk is absent, adrenalineOn is cleared and the recharge rate is
        // set back to 100.
        if(!m_actor.Traits.ContainsKey(TraitTypes.Berserk) && adrenalineOn)
        {
            adrenalineOn = false;
            m_actor.ATBRechargeRate = 100;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100f)
        {
            return;
        }
        
        int chanceAction = UnityEngine.Random.Range(0, 100);

        if (chanceAction > 60)
        {
            if(projectile >= 3)
            {
                m_actor.SetState(StateTypes.Skill3Cast);
                projectile = 1;
            } else if(projectile == 2)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            
        }
        else if (chanceAction < Mathf.FloorToInt((1 - m_actor.HealthPercentage) * 35)
        && !adrenalineOn)
        {
            // Abyssal Might needs adrenalineOn to be false and a roll under floor((1 - health) *
            // 35). For example, at half health rolls of 0 to 16 trigger it.
            BattleManager.Instance.ShowSkillName("d_Abyssal_Might", m_actor.IsEnemy);
            AudioController.Play("attackbuff01");
            BattleManager.Instance.CoatVenomEffect(m_actor);
            m_actor.AddOrUpdateTraits(TraitTypes.Coatvenom, 5f, 100, true);
            m_actor.AddOrUpdateTraits(TraitTypes.Sharpshooter, 5f, 100);            
            adrenalineOn = true;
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
