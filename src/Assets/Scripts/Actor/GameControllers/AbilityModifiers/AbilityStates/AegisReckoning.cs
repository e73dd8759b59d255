/*
 * Hits each actor returned by m_actor.GetActors(false) with four laser waves, with damage scaled
 * by BattleManager's perfect block count. The constructor sets ReleaseInitialize and Release as
 * the state's delegates. ReleaseInitialize starts the Skill3 animation, which returns the actor to
 * Idle when it finishes, and turns on a yellow-tinted ghosting effect. Release then fixes the
 * motion and knockback modifiers and queues the waves on a DOTween sequence, which stays in
 * BattleManager.SkillSequenceList until the last wave.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A magic class that hits all enemies 4 times with a laser, scaling with perfect blocks.
/// </summary>
public class AegisReckoning : SkillReleaseState {

    public AegisReckoning(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_AegisReckoning";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 5;
        IsCloseRange = false;
        IsOverdrive = false;

        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters) {
        //Calls the base method to set up for certain stuff.
        BasicInitialize(Parameters);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    /// <summary>
    /// Called with the frame's delta time. The body runs only while m_actor.SkillRelease is true
    /// and clears it at the end, so one raised flag fires the skill once.
    /// </summary>
    protected override void Release(float deltaTime) {
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            if (m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarOrder) {
                // On a 0.40 base, each perfect block adds 0.040 for ZulfiqarOrder, 0.015 for
                // ZulfiqarChaos and 0.020 for every other character; with 5 perfect blocks that
                // gives 0.60, 0.475 and 0.50.
                m_actor.MotionModifier = 0.40f + ((float)BattleManager.Instance.PerfectBlockCounter * 0.040f);
            } else if(m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarChaos) {
                m_actor.MotionModifier = 0.40f + ((float)BattleManager.Instance.PerfectBlockCounter * 0.015f);
            } else {
                m_actor.MotionModifier = 0.40f + ((float)BattleManager.Instance.PerfectBlockCounter * 0.020f);
            }
            m_actor.KnockbackModifier = 100f;
            Sequence laserDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(laserDelay);

            BattleManager.Instance.LaserEffect(m_actor);

            // The target list is read once at release and copied into a new list, so all four
            // waves go through the same actors; entries that are null when a wave runs are
            // skipped.
            var enemies = new List<Actor>(m_actor.GetActors(false));

            laserDelay.AppendInterval(0.15f);

            laserDelay.AppendCallback(() => {
                m_actor.AttackType = AttackType.None;

                for (int i = 0; i < enemies.Count; i++) {
                    if (enemies[i] != null) {
                        // Waves land 0.15, 0.20, 0.25 and 0.30 seconds after Play. The last
                        // argument is true only for the first actor in the list.
                        enemies[i].GetDamage(m_actor, 1f, false, true, AttackType.Laser, i == 0);
                    }
                }
            });

            laserDelay.AppendInterval(0.05f);

            laserDelay.AppendCallback(() => {
                for (int i = 0; i < enemies.Count; i++) {
                    if (enemies[i] != null) {
                        enemies[i].GetDamage(m_actor, 1f, false, true, AttackType.Laser, i == 0);
                    }
                }
            });

            laserDelay.AppendInterval(0.05f);

            laserDelay.AppendCallback(() => {
                for (int i = 0; i < enemies.Count; i++) {
                    if (enemies[i] != null) {
                        enemies[i].GetDamage(m_actor, 1f, false, true, AttackType.Laser, i == 0);
                    }
                }
            });

            laserDelay.AppendInterval(0.05f);

            laserDelay.AppendCallback(() => {
                for (int i = 0; i < enemies.Count; i++) {
                    if (enemies[i] != null) {
                        enemies[i].GetDamage(m_actor, 1f, false, true, AttackType.Laser, i == 0);
                    }
                }
                // The sequence leaves SkillSequenceList only here, after the fourth wave.
                BattleManager.Instance.SkillSequenceList.Remove(laserDelay);
            });

            laserDelay.Play();

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
