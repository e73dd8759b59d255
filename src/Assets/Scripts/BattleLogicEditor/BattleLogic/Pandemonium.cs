/*
 * Runs a delayed three-hit dark attack on one randomly chosen opponent. The constructor wires
 * ReleaseInitialize and Release into the base state. ReleaseInitialize starts Skill1 and returns
 * the caster to Idle when it ends, and Release fires once per raised SkillRelease flag. The hits
 * are queued on a DOTween sequence that is registered in BattleManager.SkillSequenceList and
 * removes itself in its last callback.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Pandemonium inherits from SkillReleaseState and manages the behaviour of Pandemonium state in the battle logic.
/// </summary>
public class Pandemonium : SkillReleaseState
{
    #region BuildUp Phase
    public Pandemonium(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Pandemonium";
        IsRechargingBP = false;
        Cost = 5;
        CastTime = 2;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle, new object[0]);
        });
    }
    #endregion BuildUp Phase

    #region Release Phase
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            // Set before the sequence is built; the queued callbacks run later and use whatever
            // modifier values the caster holds at that time.
            m_actor.MotionModifier = 2f;
            m_actor.KnockbackModifier = 100f;
            Actor enemyToDamage = m_actor.GetRandomActor(false);
            BattleManager.Instance.PandemoniumEffect(enemyToDamage);
            AudioController.Play("pandemonium");
            // Intervals add up, so the hits land at 0, 0.4 and 1.2 seconds after Play. The first
            // two use multiplier 0.25 and the last uses 1.
            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            damageDelay.AppendInterval(0);
            damageDelay.AppendCallback(() =>
            {
                // The target is captured once at release; this check covers the case where no
                // opponent was picked.
                if (enemyToDamage != null)
                {
                    enemyToDamage.GetDamage(m_actor, 0.25f, false, true, AttackType.Dark, true);
                }
            }
            );
            damageDelay.AppendInterval(0.4f);
            damageDelay.AppendCallback(() =>
            {
                if (enemyToDamage != null)
                {
                    enemyToDamage.GetDamage(m_actor, 0.25f, false, true, AttackType.Dark, true);
                }
            }
            );
            damageDelay.AppendInterval(0.8f);
            damageDelay.AppendCallback(() =>
            {
                if (enemyToDamage != null)
                {
                    enemyToDamage.GetDamage(m_actor, 1, false, true, AttackType.Dark, true);
                    // A target holding a buff takes a second Impale-typed hit of multiplier 1 on
                    // top of the final blow.
                    if (enemyToDamage.HasBuff)
                    {
                        enemyToDamage.sb.ShowText("h_extraDamage", Color.yellow, 1f);
                        enemyToDamage.GetDamage(m_actor, 1, false, true, AttackType.Impale, true);
                    }
                }
                // Removal happens only in the final callback, so the list holds the sequence for
                // the full 1.2 seconds.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            }
            );
            damageDelay.Play();
            CameraShake.instance.ForceShake(1, 3);
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
