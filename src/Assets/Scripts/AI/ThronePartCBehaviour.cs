/*
 * Boss AI that acts once ATB reaches a rolled threshold of 100, 200 or 300 and the Decision latch
 * is open. With MagicJammer set on the battle manager, it sheds its Armored trait and picks
 * between Skill1Cast and a projectile attack. At 65% health or below, and again at 85% or below,
 * it re-dons fire armor unless Armored or FireArmorBreak is present, then picks from its skills;
 * above 85% it only basic-attacks. The skill branches zero ATB and latch Decision, while the
 * basic-attack paths leave both open. Every turn that passes the guard names the actor the current
 * attacker.
 */
using System;
using UnityEngine;
public class ThronePartCBehaviour : AIBehaviour
{
    //For when Magic Jammer passive is used by player
    private bool usedMagicJammer = false;
    /// <summary>
    /// Holds 100, 200 or 300 between turns; basic attacks set it to 0 and roll it again only if ATB
    /// is below 200 afterwards.
    /// </summary>
    private int currentAPDecision;

    public ThronePartCBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, (BehaviourState)new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, (BehaviourState)new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.ThroneBDoubleAttackState, (BehaviourState)new ThroneBDoubleAttackState(m_actor));
        m_actor.States.Add(StateTypes.ThroneBTripleAttackState, (BehaviourState)new ThroneBTripleAttackState(m_actor));
        m_actor.States.Add(StateTypes.ThroneBProjectileState, (BehaviourState)new ThroneBProjectileState(m_actor));
        m_actor.AIAPDecision = true;
        currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        if (Decision || m_actor.CurrentATBPercentage < currentAPDecision) return;

        int random = UnityEngine.Random.Range(0, 100);

        //Magic Jammer is used
        if (BattleManager.Instance.MagicJammer)
        {
            if (m_actor.Traits.ContainsKey(TraitTypes.Armored))
            {
                BattleManager.Instance.FragileTraitVFX(m_actor);
                m_actor.RemoveTraits(TraitTypes.Armored);
                BattleManager.Instance.ShowSkillName("d_Accela", m_actor.IsEnemy);
                AudioController.Play("accela");
                BattleManager.Instance.AccelaEffect(m_actor);
            }
            // Rolls above 75 (24 in 100) cast Skill1; rolls of 55 or less (56 in 100) fire the
            // projectile with the camera focused on the actor.
            if (random > 75)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (random > 55)
            {
            }

            else
            {
                m_actor.SetState(StateTypes.ThroneBProjectileState);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            // The threshold is not rerolled here, so the next turn reuses the one that let this
            // turn through.
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }
        else if (m_actor.HealthPercentage <= 0.65f)
        {
            if (!m_actor.Traits.ContainsKey(TraitTypes.Armored) && !m_actor.Traits.ContainsKey(TraitTypes.FireArmorBreak))
            {
                BattleManager.Instance.ShowSkillName("d_Fire_Armor", m_actor.IsEnemy);
                BattleManager.Instance.FireCloakEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Armored, -1, 100,false);
            }
            // Rolls of 61 to 99, 39 in 100, cast Skill2 and reroll the threshold; the rest
            // basic-attack.
            if (random > 60)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
                Decision = true;
                currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                m_actor.CurrentATBPercentage = 0;
            }

            //Basic attack only, no abilities before attack
            else
            {
                currentAPDecision = 0;
                Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                m_actor.BasicInput();
                // If ATB is still 200 or more after BasicInput, the threshold stays 0. Since
                // Decision is never latched here, the guard then lets the next update act again.
                if (m_actor.CurrentATBPercentage < 200)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                    Debug.Log("New AP Decision" + currentAPDecision);
                }
            }
        }
        else if (m_actor.HealthPercentage <= 0.85)
        {
            if (!m_actor.Traits.ContainsKey(TraitTypes.Armored) && !m_actor.Traits.ContainsKey(TraitTypes.FireArmorBreak))
            {
                BattleManager.Instance.ShowSkillName("d_Fire_Armor", m_actor.IsEnemy);
                BattleManager.Instance.FireCloakEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Armored, -1, 100, false);
            }
            // Outcomes out of 100: 71-99 Skill2 (29), 51-70 projectile (20), 21-50 double attack
            // (30), 0-20 Finisher (21).
            if (random > 70)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else if (random > 50)
            {
                m_actor.SetState(StateTypes.ThroneBProjectileState);
            }
            else if (random > 20)
            {
                m_actor.SetState(StateTypes.ThroneBDoubleAttackState, m_actor);
            }
            else
            {
                m_actor.SetState(StateTypes.Finisher);
            }

            Decision = true;
            currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
            Debug.Log("New AP Decision" + currentAPDecision);
            m_actor.CurrentATBPercentage = 0;
        }
        else if (m_actor.CurrentATBPercentage >= currentAPDecision)
        {
            currentAPDecision = 0;
            Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
            m_actor.BasicInput();
            if (m_actor.CurrentATBPercentage < 200)
            {
                currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                Debug.Log("New AP Decision" + currentAPDecision);
            }
        }
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
