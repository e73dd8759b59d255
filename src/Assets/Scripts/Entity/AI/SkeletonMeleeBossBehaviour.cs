/*
 * Runs a skeleton boss that waits for its ATB to reach a randomly rolled threshold, then takes one
 * action from a priority chain. A pending special-attack loop leads to Skill2Cast. Four or more
 * enemies lead to the kill-allies state. Otherwise a 0–99 roll picks Skill1Cast, summoning a
 * berserk soldier behind itself, or a basic input, with odds that change at half health.
 * superAttackReady links the first two steps, so kill-allies cannot repeat until Skill2Cast clears
 * the flag. Fragile is stripped once the enemy list shrinks to three.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SkeletonMeleeBossBehaviour : AIBehaviour
{
    bool superAttackReady;
    private int currentAPDecision;

    public SkeletonMeleeBossBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        // Adds the states entered later, including SkeletonBossKillAlliesState used by the crowd
        // branch below.
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.SkeletonBossKillAlliesState, new SkeletonBossKillAlliesState(m_actor));

        m_actor.AIAPDecision = true;
        currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
        superAttackReady = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {

        // Checked every frame before the ATB gate, so Fragile goes as soon as BattleManager lists
        // three or fewer enemies, even in the middle of an action.
        if(BattleManager.Instance.Enemies.Count <= 3 && m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            m_actor.RemoveTraits(TraitTypes.Fragile);
        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // The gate uses the rolled threshold, not a fixed value. If a basic input leaves ATB at
        // 200 or more, the threshold stays 0 and the next Idle frame can act at once.
        if (Decision || m_actor.CurrentATBPercentage < currentAPDecision)
        {
            return;
        }

        int randomVal = UnityEngine.Random.Range(0, 100);
        // Highest priority: once the loop counter reaches 1, cast Skill2 and clear both the
        // counter and superAttackReady, which re-arms the kill-allies branch.
        if (m_actor.specialAttackLoopCounter >= 1)
        {
            m_actor.SetState(StateTypes.Skill2Cast);
            m_actor.specialAttackLoopCounter = 0;
            superAttackReady = false;
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
            currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
        }
        else if(BattleManager.Instance.Enemies.Count >= 4 && !superAttackReady)
        {
            // Taken at most once per Skill2Cast cycle: with four or more enemies, enter the
            // kill-allies state and set superAttackReady.
            m_actor.SetState(StateTypes.SkeletonBossKillAlliesState);
            superAttackReady = true;
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
            currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
        }
        else if (m_actor.HealthPercentage <= 0.5)
        {
            // At or below half health the 0–99 roll splits as follows: 81–99 gives Skill1Cast
            // (19%), 61–80 a melee summon, 41–60 a bow summon, and 0–40 a basic input.
            if (randomVal > 80)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                Decision = true;
                m_actor.CurrentATBPercentage = 0;
                currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
            }
            else if (randomVal > 40)
            {
                AudioController.Play("summon_character");
                if (randomVal > 60)
                {

                    // Spawns 250 units along BackMultiplier from the boss, at a random depth
                    // between -30 and 0.
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.BerserkSoldierMelee, new Vector3(m_actor.Position.x + (250f * m_actor.BackMultiplier), 0, UnityEngine.Random.Range(-30f, 0f)));
                    Decision = true;
                    m_actor.CurrentATBPercentage = 0;
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }
                else
                {
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.BerserkSoldierBow, new Vector3(m_actor.Position.x + (250f * m_actor.BackMultiplier), 0, UnityEngine.Random.Range(-30f, 0f)));
                    Decision = true;
                    m_actor.CurrentATBPercentage = 0;
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }

            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                //Already decided to attack, will attack within current AP, and reset the decision AP
                currentAPDecision = 0;
                // Unlike the skill and summon branches, this one neither zeroes ATB nor sets
                // Decision. The threshold is rerolled only when ATB has fallen below 200.
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200f)
                {
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                    Debug.Log("New AP Decision" + currentAPDecision);
                }

            }
        }
        else
        {
            // Above half health summons are rarer: 81–99 gives Skill1Cast, 71–80 a melee summon,
            // 61–70 a bow summon, and 0–60 a basic input.
            if (randomVal > 80)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                Decision = true;
                m_actor.CurrentATBPercentage = 0;
                currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
            }
            else if (randomVal > 60)
            {
                AudioController.Play("summon_character");
                if (randomVal > 70)
                {
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.BerserkSoldierMelee, new Vector3(m_actor.Position.x + (250f * m_actor.BackMultiplier), 0, UnityEngine.Random.Range(-30f, 0f)));
                    Decision = true;
                    m_actor.CurrentATBPercentage = 0;
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
                }
                else
                {
                    BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.BerserkSoldierBow, new Vector3(m_actor.Position.x + (250f * m_actor.BackMultiplier), 0, UnityEngine.Random.Range(-30f, 0f)));
                    Decision = true;
                    m_actor.CurrentATBPercentage = 0;
                    currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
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
                    Debug.Log("New AP Decision" + currentAPDecision);
                }

            }
        }

        // Set whenever the gate was passed, including on the basic-input paths.
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
