/*
 * Close-range ice attack on every opposing actor. On release it raises the caster's motion and
 * knockback modifiers and takes the enemy list. It then schedules the hits 0.15 seconds later
 * through a DOTween sequence.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ArcticWind : SkillReleaseState
{
    public ArcticWind(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Antarctic_Wind";
        IsRechargingBP = false;
        Cost = 5;
        CastTime = 0.5f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }
    
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            m_actor.MotionModifier = 1.25f;
            m_actor.KnockbackModifier = 150;

            List<Actor> enemies = m_actor.GetActors(false);
            BattleManager.Instance.AuraCrystalEffect(m_actor, false);
            Sequence damageDelay = DOTween.Sequence();
            // The sequence stays in SkillSequenceList from here until its own callback removes it
            // after the hits.
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            damageDelay.AppendInterval(0.15f).AppendCallback(() =>
            {
                AudioController.Play("wind01");
                for (int i = 0; i < enemies.Count ; i++)
                {
                    Actor enemy = enemies[i];
                    // The caster makes both 75% rolls once per enemy, so three enemies give three
                    // tries at each, and no enemies give none. A -2 duration only replaces an
                    // existing entry at or below zero, and no effect is shown.
                    m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2, 75, false);
                    m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2, 75, false);
                    // The caster's health is read when the callback fires: below 20% each hit
                    // passes 1.5 instead of 1.
                    if (m_actor.HealthPercentage < 0.2f)
                    {
                        if (enemy != null)
                        {
                            enemy.GetDamage(m_actor, 1.5f, false, true, AttackType.Ice);
                        }
                    }
                    else
                    {
                        if (enemy != null)
                        {
                            enemy.GetDamage(m_actor, 1f, false, true, AttackType.Ice);
                        }
                    }
                }
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();

            m_actor.SkillRelease = false;
        }
    }
}
