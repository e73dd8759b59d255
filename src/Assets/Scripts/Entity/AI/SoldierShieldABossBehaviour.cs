/*
 * Runs a shield boss that acts at 300 ATB once it is back in Idle. While BattleManager lists more
 * than one enemy, it picks Skill1Cast on a roll of 61–99 and Skill2Cast on 0–60. When it is the
 * only one left, it blocks and stacks Haste, Berserk, Charged, Savage and Armored on itself once,
 * then uses basic inputs from then on. ATB is not reset here, and Decision stays set until Idle
 * returns.
 */
using System;
using DG.Tweening;
using ElvaNia;
using UnityEngine;

public class SoldierShieldABossBehaviour : AIBehaviour
{

    /// <summary>
    /// Makes the lone-survivor buff a one-time event; nothing here clears it again.
    /// </summary>
    bool berserkOn;
    public SoldierShieldABossBehaviour(Actor actor)
        : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        berserkOn = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }


        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        if (BattleManager.Instance.Enemies.Count > 1)
        {
            int randomVal = UnityEngine.Random.Range(0, 100);
            if (randomVal > 60)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
        }
        else
        {
            if (!berserkOn)
            {
                m_actor.SetState(StateTypes.Block);
                BattleManager.Instance.ShowSkillName("d_Pyrrhic_Focus", m_actor.IsEnemy);
                AudioController.Play("crimsonblight");
                BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);
                m_actor.AddOrUpdateTraits(TraitTypes.Haste, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Berserk, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Charged, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Savage, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.Armored, -2f, 100);
                berserkOn = true;
            }
            else
            {
                m_actor.BasicInput();
            }

        }

        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
