/*
 * Drives one enemy's turn choice each frame and registers three extra attack states in the
 * constructor so that later calls can switch to them. BehaviourUpdate acts only once the actor's
 * ATB reaches 300 and no decision is pending. It then picks one action from a roll of 0–99. The
 * choice depends first on a Burn trait, then on the battle's Magic Jammer flag, then on health
 * bands. Every action path ends by clearing ATB, marking the decision made and registering the
 * actor as the current attacker.
 */
using System;
using UnityEngine;

public class ThronePartBBehaviour : AIBehaviour
{
    //For when Magic Jammer is used by player
    private bool usedMagicJammer = false;

    /// <summary>
    /// Assigning State makes BehaviourUpdate the per-update callback, and the three States.Add
    /// calls must run before any SetState names these state keys, or the States lookup would have
    /// no entry for them.
    /// </summary>
    public ThronePartBBehaviour(Actor actor) : base(actor)
    {
        //Part B-Specific State added here

        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.ThroneBDoubleAttackState, (BehaviourState)new ThroneBDoubleAttackState(m_actor));
        m_actor.States.Add(StateTypes.ThroneBTripleAttackState, (BehaviourState)new ThroneBTripleAttackState(m_actor));
        m_actor.States.Add(StateTypes.ThroneBProjectileState, (BehaviourState)new ThroneBProjectileState(m_actor));
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Returning to Idle is the signal that the previous action has finished, so the actor may
        // decide again.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        // ATB at 300 or above is the ready threshold; below it, or while an action is still
        // running, the method does nothing.
        if (Decision || m_actor.CurrentATBPercentage < 300) return;

        // Burn takes priority over every other choice: the trait is consumed and Skill3Cast is
        // forced, and this path repeats the end-of-turn bookkeeping because it returns early.
        if (m_actor.Traits.ContainsKey(TraitTypes.Burn))
        {
            BattleManager.Instance.ShowSkillName("d_Fire_Eater", m_actor.IsEnemy);
            m_actor.RemoveTraits(TraitTypes.Burn);
            m_actor.SetState(StateTypes.Skill3Cast);
            Decision = true;
            m_actor.CurrentATBPercentage = 0f;
            BattleManager.Instance.CurrentAttacker = m_actor;
            return;
        }

        // Range on ints excludes the upper bound, so random is 0–99 and each "random > n" band
        // below covers 99 − n values.
        int random = UnityEngine.Random.Range(0, 100);

        //Magic Jammer is used
        if (BattleManager.Instance.MagicJammer)
        {
            // While the jammer is active, any Armored trait is stripped with its own effects
            // before the action roll.
            if (m_actor.Traits.ContainsKey(TraitTypes.Armored))
            {
                BattleManager.Instance.FragileTraitVFX(m_actor);
                m_actor.RemoveTraits(TraitTypes.Armored);
                BattleManager.Instance.ShowSkillName("d_Accela", m_actor.IsEnemy);
                AudioController.Play("accela");
                BattleManager.Instance.AccelaEffect(m_actor);
            }

            // Bands: 76–99 gives Skill1Cast (24%), 56–75 gives Skill3Cast (20%), and 0–55 gives
            // the projectile state (56%).
            if (random > 75)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (random > 55)
            {
                m_actor.SetState(StateTypes.Skill3Cast);
            }

            else
            {
                m_actor.SetState(StateTypes.ThroneBProjectileState);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            
        }
        else if (m_actor.HealthPercentage <= 0.65f)
        {
            // Armored is granted only if the actor has neither Armored nor FireArmorBreak, so
            // FireArmorBreak blocks re-armoring.
            if (!m_actor.Traits.ContainsKey(TraitTypes.Armored) && !m_actor.Traits.ContainsKey(TraitTypes.FireArmorBreak))
            {
                BattleManager.Instance.ShowSkillName("d_Fire_Armor", m_actor.IsEnemy);
                BattleManager.Instance.FireCloakEffect(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Armored, -1, 100, false);
            }
            // Bands: >60 gives Skill2 (39%), 51–60 gives projectile (10%), 31–50 gives triple
            // attack (20%), 11–30 gives double attack (20%), and 0–10 gives a plain Attack (11%).
            if (random > 60)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
                // Skill2 focuses the camera on the ally leader with offset 0, where the other
                // actions focus on this actor at −50.
                CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, 0, true);
            }

            else if (random > 50)
            {
                m_actor.SetState(StateTypes.ThroneBProjectileState);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else if (random > 30)
            {
                m_actor.SetState(StateTypes.ThroneBTripleAttackState, m_actor);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else if (random > 10)
            {
                m_actor.SetState(StateTypes.ThroneBDoubleAttackState, m_actor);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else
            {
                m_actor.SetState(StateTypes.Attack);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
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
            // Bands: >70 gives Skill2 (29%), 51–70 gives projectile (20%), 21–50 gives double
            // attack (30%), and 0–20 gives Finisher (21%).
            if (random > 70)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
                CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, 0, true);
            }
            else if (random > 50)
            {
                m_actor.SetState(StateTypes.ThroneBProjectileState);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else if (random > 20)
            {
                m_actor.SetState(StateTypes.ThroneBDoubleAttackState, m_actor);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else
            {
                m_actor.SetState(StateTypes.Finisher);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
        }
        else
        {
            // Above 85% health: >60 gives Skill1Cast (39%), 41–60 gives double attack (20%), and
            // 0–40 gives Attack (41%).
            if (random > 60)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (random > 40)
            {
                m_actor.SetState(StateTypes.ThroneBDoubleAttackState, m_actor);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
            else
            {
                m_actor.SetState(StateTypes.Attack);
                CameraFocusOnActor.Instance.SetActor(m_actor, -50, true);
            }
        }
        // Reached by every branch except Burn, so ATB restarts from zero and BattleManager knows
        // which actor is acting.
        Decision = true;
        m_actor.CurrentATBPercentage = 0f;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }

}
