/*
 * Controls a sniper boss that changes formation on a timer and picks attacks according to the
 * current formation. Each frame it sets Decision from whether the actor is Idle and counts
 * formationTimer down. At 80% health or more it sets up a single Hurricane formation. Below 80%,
 * each time the timer expires it removes the other actors, summons a new squad and alternates
 * between Phalanx (1) and Falcon (2). Entering a formation clears hasTakeAim or hasBarrage, so the
 * next decision at 300 ATB uses that formation's special once and then falls back to ordinary
 * attacks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SniperBehaviour : AIBehaviour
{
    bool firstFormation;
    /// <summary>
    /// 0 is Hurricane, 1 Phalanx and 2 Falcon. Starting at 2 means that if health drops below 80%
    /// before any formation, the sniper switches to Phalanx first.
    /// </summary>
    int currentFormation=2;
    float formationTimer = 20f;
    /// <summary>
    /// hasBarrage and hasTakeAim are false only while the Falcon barrage or the Phalanx Gale Cutter
    /// is waiting for its single use.
    /// </summary>
    bool hasBarrage = true;
    bool hasTakeAim = true;

    public SniperBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.Break, new SniperBreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;

        currentFormation = 2;
        // Overrides the field initializer, so the first formation is due 15 seconds after
        // construction.
        formationTimer = 15f;
        hasBarrage = true;
        hasTakeAim = true;


    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }
        else
        {
            Decision = true;
        }

        // Counts down with Time.deltaTime rather than the deltaTime argument.
        formationTimer -= Time.deltaTime;

        if (m_actor.HealthPercentage < 0.80f)
        {
            // Switches only while Idle, so an expired timer waits for the current action to end.
            if (!Decision && formationTimer <= 0f)
            {
                BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
                List<Actor> enemies = m_actor.GetActors(true);
                // Walks backwards over GetActors(true), skipping destroyed entries and the sniper
                // itself. Every other actor is moved to x = 1500 and its Health is set to 0.
                for (int i = enemies.Count - 1; i >= 0; i--)
                {
                    if (enemies[i])
                    {
                        if (enemies[i] != m_actor)
                        {
                            AudioController.Play("generic_buff");
                            BattleManager.Instance.HealEffect2(enemies[i], new Vector3(0, 30, 0));
                            enemies[i].transform.position = new Vector3(1500, enemies[i].transform.position.y, enemies[i].transform.position.z);
                            enemies[i].Health = 0;
                        }
                    }
                }
                // Alternates formations: Phalanx (1) goes to Falcon (2), and Falcon or the
                // Hurricane start (0) goes to Phalanx.
                if (currentFormation == 1)
                {
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.CaptainSoldierBowB, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SoldierBowB, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
                    BattleManager.Instance.ShowSkillName("d_Falcon_Formation", m_actor.IsEnemy);
                    hasBarrage = false;
                    BattleManager.Instance.SwitchFormation(true, m_actor);
                    m_actor.BaseStats.SideStepOffset = -10f;
                    m_actor.BreakPointRechargeRate = 0;
                    m_actor.SideStepDelay = 0f;
                    currentFormation = 2;
                }
                else
                {
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.CaptainSoldierShieldB, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
                    BattleManager.Instance.SwitchFormation(false, m_actor);
                    BattleManager.Instance.ShowSkillName("d_Phalanx_Formation", m_actor.IsEnemy);
                    hasTakeAim = false;
                    m_actor.BaseStats.SideStepOffset = 80f;
                    m_actor.BreakPointRechargeRate = 0;
                    m_actor.BreakPoint = m_actor.MaxBreakPoint;
                    m_actor.SideStepDelay = 0f;
                    currentFormation = 1;

                }

                // Iterates the list fetched before the summons, which still holds the sniper and
                // the retired actors.
                for (int i = 0; i < enemies.Count; i++)
                {
                    enemies[i].AddOrUpdateTraits(TraitTypes.Teamworking, -1f, 100);
                }
                // Schedules the next switch in 10 to 30 seconds (Range(0.5, 1.5) times 20).
                formationTimer = UnityEngine.Random.Range(0.5f, 1.5f) * 20f;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, StateTypes.Idle);
                m_actor.CurrentATBPercentage = 0;
                Decision = true;
            }
        }
        else if (formationTimer <= 0f && !firstFormation)
        {
            //First formation
            BattleManager.Instance.ShowSkillName("d_Hurricane_Formation", m_actor.IsEnemy);

            // Runs at most once, guarded by firstFormation, and only at 80% health or more. Unlike
            // later switches, it keeps the existing actors.
            BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SoldierMeleeB, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
            List<Actor> enemies = m_actor.GetActors(true);
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].AddOrUpdateTraits(TraitTypes.Teamworking, -1f, 100);
            }
            BattleManager.Instance.SwitchFormation(false, m_actor);
            m_actor.BreakPointRechargeRate = 0;
            m_actor.SideStepDelay = 0f;
            currentFormation = 0;
            formationTimer = UnityEngine.Random.Range(0.5f, 1.5f) * 20f;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, StateTypes.Idle);
            // Zeroing ATB keeps the attack gate below closed this frame even though Decision is
            // not set here.
            m_actor.CurrentATBPercentage = 0;
            firstFormation = true;

        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // In Hurricane, a roll of 51–99 gives Attack and 0–50 gives Combo.
        if (currentFormation == 0)
        {
            int randomVal1 = UnityEngine.Random.Range(0, 100);
            if (randomVal1 > 50)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else
            {
                m_actor.SetState(StateTypes.Combo);
            }
        }
        else if (currentFormation == 1)
        {
            // The first decision after entering Phalanx uses Gale Cutter: it puts Fragile on the
            // sniper itself and casts Skill2.
            if (!hasTakeAim)
            {
                hasTakeAim = true;
                BattleManager.Instance.ShowSkillName("d_Gale_Cutter", m_actor.IsEnemy);
                AudioController.Play("fragile");
                BattleManager.Instance.FragileTraitVFX(m_actor);
                m_actor.AddOrUpdateTraits(TraitTypes.Fragile, 5f, 100, true);
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                int randomVal1 = UnityEngine.Random.Range(0, 100);
                if (randomVal1 > 50)
                {
                    m_actor.SetState(StateTypes.Attack);
                }
                else
                {
                    m_actor.SetState(StateTypes.Combo);
                }
            }
        }
        else if (currentFormation == 2)
        {
            // The first decision after entering Falcon casts the barrage. Otherwise, including in
            // the starting formation 2 before any switch, the sniper charges in Preparation and
            // follows up with Finisher.
            if (!hasBarrage)
            {
                Debug.Log("Barraging!");
                m_actor.SetState(StateTypes.Skill1Cast);
                hasBarrage = true;
            }
            else
            {
                Debug.Log("Melee attacking!");
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                m_actor.SetState(StateTypes.Preparation);
            }
        }

        m_actor.CurrentATBPercentage = 0;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
