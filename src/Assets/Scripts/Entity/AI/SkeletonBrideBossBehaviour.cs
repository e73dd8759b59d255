/*
 * Boss AI that reacts to its own traits on every tick before choosing an attack. First it adds
 * Aegis at low health, then it handles the weakness trait and the Seal trait. Any of these
 * reactions sets Decision, which skips the attack choice for that tick. With no reaction and ATB
 * at 100 or more, a random roll plus how full the summed overdrive gauges are, against the maximum
 * read at construction, select Skill1, Skill2, Finisher, Combo or Attack.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SkeletonBrideBossBehaviour : AIBehaviour
{
    /// <summary>
    /// Read once in the constructor and used as the divisor for magicPercentage; as a double, a
    /// zero here gives Infinity or NaN rather than an exception.
    /// </summary>
    double maxLeaderMagic;
    double currentMagic;
    double magicPercentage;
    /// <summary>
    /// Alternates the Seal summon: false summons a DraconianArcher and flips to true, and the next
    /// Seal summons a DraconianLancer and flips back.
    /// </summary>
    bool sealSummonCheck;


    public SkeletonBrideBossBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        // These states are registered here so the SetState(StateTypes.Break) call below has an
        // entry to switch to.
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;

        maxLeaderMagic = BattleManager.Instance.GetMaxMagicPower();
        Debug.Log("Max Magic Power " + maxLeaderMagic);
        sealSummonCheck = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // The missing-Aegis guard adds Aegis once per application, but Aegis removed by a break
        // can be re-added on the next Idle tick if health is still at or below 0.2.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle] && m_actor.HealthPercentage <= 0.2f && !m_actor.Traits.ContainsKey(TraitTypes.Aegis))
        {
            m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 15, 100);
            Decision = true;
        }

        // The weakness trait forces a Break and strips both itself and Aegis, so the boss is left
        // without Aegis after breaking.
        if (m_actor.Traits.ContainsKey(TraitTypes.SkeletonBrideBossWeakness))
        {
            m_actor.SetState(StateTypes.Break);
            m_actor.RemoveTraits(TraitTypes.SkeletonBrideBossWeakness);
            m_actor.RemoveTraits(TraitTypes.Aegis);
            Decision = true;
        }

        // Seal is consumed in one tick: the boss flinches, damages itself, shows the effect and
        // calls in one summon at x + 200 with a random z from -30 to 0.
        if (m_actor.Traits.ContainsKey(TraitTypes.Seal))
        {
            m_actor.SetState(StateTypes.Flinch);
            m_actor.sb.ShowText("h_extraDamage", Color.yellow, 1f);
            m_actor.GetDamage(m_actor, 1f, false, true, AttackType.Impale, true);
            BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);


            if (!sealSummonCheck)
            {
                BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.DraconianArcher, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
                sealSummonCheck = true;
            }
            else
            {
                BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.DraconianLancer, new Vector3(m_actor.Position.x + 200f, 0, UnityEngine.Random.Range(-30f, 0f)));
                sealSummonCheck = false;
            }


            m_actor.RemoveTraits(TraitTypes.Seal);
            Decision = true;

        }


        if (Decision || m_actor.CurrentATBPercentage < 100f)
        {
            return;
        }

        // Example: gauges 30 + 20 + 10 = 60 against a maximum of 100 give 60 percent, which is not
        // above 60, so a high roll casts Skill1 and a low roll picks Combo.
        currentMagic = BattleManager.Instance.MainODGauge + BattleManager.Instance.UpODGauge + BattleManager.Instance.DownODGauge;
        magicPercentage = (currentMagic / maxLeaderMagic) * 100;
        Debug.Log("Current Magic Power: " + currentMagic);
        Debug.Log("Magic percentage: " + magicPercentage);

        int randomVal = UnityEngine.Random.Range(0, 100);

        // Rolls 61 to 99 (39 of 100 values) reach this branch, but only without Aegis; while Aegis
        // is held the else path always picks Finisher.
        if (randomVal > 60 && !m_actor.Traits.ContainsKey(TraitTypes.Aegis))
        {
            if (magicPercentage > 60)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }

        }
        else
        {
            if (m_actor.Traits.ContainsKey(TraitTypes.Aegis))
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else
            {
                if (magicPercentage > 90)
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
                else if (magicPercentage > 50)
                {
                    m_actor.SetState(StateTypes.Combo);
                }
                else
                {
                    m_actor.SetState(StateTypes.Attack);
                }
            }

        }

        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
