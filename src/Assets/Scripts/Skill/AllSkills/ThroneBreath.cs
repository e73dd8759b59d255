/*
 * Breath attack that spreads one release over seven timed hits on every enemy. When SkillRelease
 * is raised, it sets the caster's motion and knockback modifiers, starts the breath effect and
 * builds a DOTween sequence of damage callbacks. The sequence is registered in the battle
 * manager's SkillSequenceList and removes itself in its final callback. The flag is cleared right
 * away while the sequence carries on alone.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ThroneBreath : SkillReleaseState
{
    public ThroneBreath(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Decay";

        IsRechargingBP = false;
        Cost = 5;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            AudioController.Play("scorched_fire");

            m_actor.MotionModifier = 0.5f;
            m_actor.KnockbackModifier = 100f;
            // Enemies are captured once here, so every hit targets this same list; each entry is
            // null-checked when its hit lands.
            List<Actor> enemies = m_actor.GetActors(false);

            BattleManager.Instance.ThroneBreathEffect(m_actor);

            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);

            // Hits land at 0.4, 0.45, 0.55, 0.6, 0.65, 0.75 and 0.95 s. The multipliers are 0.05,
            // 0.1, 0.15, 0.15, 0.2, 0.1 and 0.25, which add up to 1.0 for an enemy that takes all
            // seven.
            damageDelay.AppendInterval(0.4f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        // Every hit in this sequence uses the same arguments apart from the
                        // multiplier, with the Cannon attack type.
                        enemy.GetDamage(m_actor, 0.05f, false, true, AttackType.Cannon, true);
                    }
                }
            });

            damageDelay.AppendInterval(0.05f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.1f, false, true, AttackType.Cannon, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.1f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Cannon, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.05f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Cannon, true);
                    }
                }

            });

            damageDelay.AppendInterval(0.05f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        // Largest of the middle hits at 0.2, landing at 0.65 s.
                        enemy.GetDamage(m_actor, 0.2f, false, true, AttackType.Cannon, true);
                    }
                }
            });

            damageDelay.AppendInterval(0.1f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.1f, false, true, AttackType.Cannon, true);
                    }
                }

            });


            // The longest gap, 0.2 s, comes before the final and heaviest hit of 0.25.
            damageDelay.AppendInterval(0.2f);
            damageDelay.AppendCallback(delegate {
                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, 10f, 100, false);
                        enemy.GetDamage(m_actor, 0.25f, false, true, AttackType.Cannon, true);
                    }
                }

                // Removal happens after the last damage loop, so the sequence stays registered for
                // the whole 0.95 s.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });

            damageDelay.Play();

            // Cleared at once so the sequence is started only once per raise of the flag, even
            // though damage keeps landing afterwards.
            m_actor.SkillRelease = false;
        }
    }
}
