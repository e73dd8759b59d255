/*
 * Deals Dark damage to each actor from m_actor.GetActors(false) in seven timed waves whose per-hit
 * factors add up to 1.0 (0.05, 0.1, 0.15, 0.15, 0.2, 0.1, 0.25). ReleaseInitialize starts the
 * Skill1 animation, which sets the actor back to Idle when it finishes. Release then sets the
 * motion and knockback modifiers, plays the breath effect and queues the waves on a DOTween
 * sequence, which stays in BattleManager.SkillSequenceList until the final wave.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A magic class that does 1x damage in 7 hits! Inflicts +100% crippling attacks and deals Dark damage.
/// </summary>
public class DarkBreath : SkillReleaseState {

    public DarkBreath(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Dark_Shroud";

        IsRechargingBP = false;
        Cost = 5;

        CastTime = 0;
        IsCloseRange = false;
        IsOverdrive = false;

        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters) {
        //Calls the base method to set up for certain stuff.
        BasicInitialize(Parameters);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime) {
        // The body runs only while m_actor.SkillRelease is set and clears the flag afterwards, so
        // the waves are scheduled once per release.
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            m_actor.MotionModifier = 0.5f;
            m_actor.KnockbackModifier = 100f;

            // The list is fetched once here and is not queried again by the callbacks; each wave
            // skips null entries.
            var enemies = m_actor.GetActors(false);
            BattleManager.Instance.DarkBreathEffect(m_actor);
            var damageDelay = DOTween.Sequence();

            BattleManager.Instance.SkillSequenceList.Add(damageDelay);

            // Waves land 0.40, 0.55, 0.75, 0.90, 1.05, 1.15 and 1.50 seconds after Play, because
            // each interval adds to the ones before it.
            damageDelay.AppendInterval(0.4f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.05f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.15f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.1f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.2f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.15f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.15f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.2f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.1f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        enemy.GetDamage(m_actor, 0.1f, false, true, AttackType.Dark, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.35f);

            damageDelay.AppendCallback(() => {

                for (int i = 0; i < enemies.Count; i++) {
                    var enemy = enemies[i];
                    if (enemy != null) {
                        // CoatCripple is added to the caster, not the target. It is added once per
                        // non-null actor in the final wave, just before that actor takes the 0.25
                        // hit.
                        m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2, 100);
                        enemy.GetDamage(m_actor, 0.25f, false, true, AttackType.Dark, true);
                    }
                }

                // Removal from SkillSequenceList happens only after the seventh wave, so the
                // sequence stays registered for its full 1.5 seconds.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);

            });

            // Play starts the timeline. The SkillRelease flag below is cleared at once, without
            // waiting for the waves.
            damageDelay.Play();

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
