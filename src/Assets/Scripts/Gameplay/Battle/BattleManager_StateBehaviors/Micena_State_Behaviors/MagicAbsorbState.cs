/*
 * Runs an absorb phase. On entry the actor becomes Fragile, magic is jammed, the ally leader is
 * forced into Exhausted, and an orb effect spawns at that leader. Each frame the orb drifts at a
 * speed picked by the actor's health until it reaches the actor's center. Then the actor moves to
 * the release state given at construction, jamming ends, the ally leader plays Block and then
 * Idle, and Fragile is removed. At half health or less, with two or fewer enemies, a HydraSpawn
 * reinforcement may also be summoned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DORROLIXNetwork;
using DG.Tweening;
using Books2.Battle;

public class MagicAbsorbState : BehaviourState
{
    private StateTypes m_releaseState;
    private GameObject m_magicVFX;
    private Vector3 m_orbDirection;

    public MagicAbsorbState(Actor actor, StateTypes releaseState, float walkSpeed) : base(actor)
    {
        StateInitializer = MagicAbsorbInitialize;
        State = MagicAbsorb;
        IsRechargingBP = true;
        IsRechargingATB = false;
        m_releaseState = releaseState;
    }

    private void MagicAbsorbInitialize(params object[] Parameters)
    {
        BattleManager.Instance.FragileTraitVFX(m_actor);
        AudioController.Play("fragile");
        // This trait stays until MagicAbsorb removes it when the orb arrives.
        m_actor.AddOrUpdateTraits(TraitTypes.Fragile, -1f, 100);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.IdleToSideStepFront, m_actor.SpineAnimationList.SkillCast);
        BattleManager.Instance.SetMagicJammer(true, false);

        Actor target = BattleManager.Instance.AllyLeader;

        target.SetState(StateTypes.Exhausted);

        m_magicVFX = BattleManager.Instance.HydraMagicOrbEffect(target, Vector3.zero);
        BattleManager.Instance.MagicOrbVFX = m_magicVFX.GetComponent<ParticleSystem>();
        AudioController.Play("hydra_suck");

        if (BattleManager.Instance.Enemies.Count <= 2 && m_actor.HealthPercentage <= 0.5f)
        {
            List<Actor> enemies = BattleManager.Instance.Enemies;
            Actor enemyLeader = BattleManager.Instance.EnemyLeader;

            // Only a HydraSpawn standing to the right of the enemy leader (greater x) blocks the
            // summon; spawns at or left of the leader do not.
            bool summon = true;

            for (int idx = 0; idx < enemies.Count; idx++)
            {
                if (enemies[idx].BaseStats.CharacterType == CharacterTypes.HydraSpawn)
                {
                    if (enemies[idx].Position.x > enemyLeader.Position.x)
                    {
                        summon = false;
                        break;
                    }
                }
            }
            if (summon)
            {
                // The spawn starts 500 units beyond EnemySideStepMax and is given a second
                // position 50 units short of it.
                Actor minotaur = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawn,
                    new Vector3(BattleManager.Instance.EnemySideStepMax + 500f, 0, -30f),
                    new Vector3(BattleManager.Instance.EnemySideStepMax - 50f, 0, -30),
                    xScaling: 1.0f);
                minotaur.IsReinforcement = true;
            }
        }

        // Lower health gives a faster orb. At 0.25 health the x speed is 20 per second, so 200
        // units take 10 seconds. Above half health the speed is 10, so the same distance takes 20
        // seconds.
        if (m_actor.HealthPercentage <= 0.3f)
        {
            m_orbDirection = new Vector3(20f, 4, 0);
        }
        else if (m_actor.HealthPercentage <= 0.5f)
        {
            m_orbDirection = new Vector3(15f, 3f, 0);
        }
        else
        {
            m_orbDirection = new Vector3(10f, 2, 0);
        }
    }

    private void MagicAbsorb(float deltaTime)
    {
        if (m_magicVFX.activeInHierarchy)
        {
            m_magicVFX.transform.localPosition += m_orbDirection * deltaTime;
        }

        // Arrival compares the orb's local x with the actor's x plus its center offset. Once that
        // is reached, every exit step runs in this same frame.
        if (m_magicVFX.transform.localPosition.x >= m_actor.Position.x + m_actor.BaseStats.CenterPosition.x)
        {
            AudioController.Stop("hydra_suck");
            m_actor.SetState(m_releaseState);
            BattleManager.Instance.SetMagicJammer(false, false);

            BattleManager.Instance.AllyLeader.SetUnloopedAnimation(BattleManager.Instance.AllyLeader.SpineAnimationList.Block, StateTypes.Idle);
            m_actor.RemoveTraits(TraitTypes.Fragile);
        }
    }
}
