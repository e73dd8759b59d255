/*
 * Fires ten Arrow hits over 2.5 seconds, each at a randomly chosen actor from
 * m_actor.GetActors(false). ReleaseInitialize plays the spell activation effect and the Skill3
 * animation, which returns the actor to Idle once it ends. Once SkillRelease is set, Release picks
 * a motion modifier by character type and fixes the per-hit factor by side. It then queues the
 * hits on a DOTween sequence, which stays in BattleManager.SkillSequenceList until the tenth hit.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A shoot class that does 0.5x damage in 10 hits!
/// </summary>
public class MirageMagnum : SkillReleaseState {

    public MirageMagnum(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_MirageMagnum";
        State = Release;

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

        BattleManager.Instance.SpellActivateEffect(m_actor);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime) {
        // The body runs only while m_actor.SkillRelease is true and clears it at the end, so the
        // barrage is scheduled once per release.
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            if (m_actor.BaseStats.CharacterType == CharacterTypes.WinchesterOrder) {
                m_actor.MotionModifier = 2f;
            } else if (m_actor.BaseStats.CharacterType == CharacterTypes.WinchesterChaos) {
                m_actor.MotionModifier = 0.85f;
            } else {
                m_actor.MotionModifier = 1f;
            }

            var mirageSeq = DOTween.Sequence();

            BattleManager.Instance.SkillSequenceList.Add(mirageSeq);

            // The per-hit factor is 0.2 for an enemy caster and 0.5 otherwise, so the ten hits add
            // up to a factor of 2.0 or 5.0.
            float damageVal = (m_actor.IsEnemy) ? 0.2f : 0.5f;

            //Fires 10 hits at random targets.
            mirageSeq.AppendInterval(0.5f);

            // Hits land 0.5, 0.7, 1.0, 1.1, 1.4, 1.6, 1.8, 2.1, 2.2 and 2.5 seconds after Play,
            // because each interval adds to the ones before it.
            mirageSeq.AppendCallback(() => {
                // Targets are fetched again in every callback, so each hit chooses from the actors
                // present at that moment rather than at release.
                var enemies = m_actor.GetActors(false);

                // When no targets remain, the hit is skipped but the sequence continues.
                if (enemies.Count > 0) {
                    // Random.Range with int arguments excludes its upper bound, so the index runs
                    // from 0 to Count - 1. The same actor can be picked for several hits.
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.20f);

            mirageSeq.AppendCallback(() => {
                // The barrage sound plays once, on the second hit, even when that hit finds no
                // target.
                AudioController.Play("miragemagnum_barrage");
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.30f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.10f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.30f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.20f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.20f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.30f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.10f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }
            });

            mirageSeq.AppendInterval(0.30f);

            mirageSeq.AppendCallback(() => {
                var enemies = m_actor.GetActors(false);

                if (enemies.Count > 0) {
                    var enemy = enemies[Random.Range(0, enemies.Count)];
                    enemy.GetDamage(m_actor, damageVal, false, true, AttackType.Arrow, false);
                }

                // This removal sits outside the target check, so the sequence leaves
                // SkillSequenceList after the tenth callback whether or not a target was found.
                BattleManager.Instance.SkillSequenceList.Remove(mirageSeq);
            });

            // SkillRelease is cleared right after Play, while the hits are still pending on the
            // sequence.
            mirageSeq.Play();

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
