/*
 * Volley of four shockwave hits, each on a freshly chosen random enemy. When SkillRelease is
 * raised, it sets the caster's motion and knockback modifiers and points the camera at the rear
 * enemy. It then schedules the hits on a DOTween sequence that is kept in SkillSequenceList until
 * its last callback removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ThroneSeismicWave : SkillReleaseState
{
    private float attackDelayTime = 0f;

    public ThroneSeismicWave(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Planetary_Tremor";

        IsRechargingBP = false;
        Cost = 0;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 1.25f;
            m_actor.KnockbackModifier = 250f;

            Actor rearTarget = m_actor.GetRearActor(false, false);
            // The camera is aimed at the rear enemy as the volley begins.
            CameraFocusOnActor.Instance.SetActor(rearTarget, 100f, true);

            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);

            AudioController.Play("wildfire_explosion");
            // Hits land at 0.25, 0.4, 0.55 and 0.8 s, each with multiplier 0.4.
            damageDelay.AppendInterval(0.25f);
            damageDelay.AppendCallback(delegate {

            // A target is picked anew inside each callback, so one enemy can be hit several times.
            // A target picked all four times takes 4 × 0.4 = 1.6.
            Actor target = m_actor.GetRandomActor(false);

                // If no target is found, that hit is simply skipped and the sequence moves on.
                if (target != null)
                {
                    BattleManager.Instance.ShockwaveEffect(target);
                    target.GetDamage(m_actor, 0.4f, false, true, AttackType.Fireball, true);
                }
            });

            damageDelay.AppendInterval(0.15f);
            damageDelay.AppendCallback(delegate {

            Actor target = m_actor.GetRandomActor(false);

                if (target != null)
                {
                    BattleManager.Instance.ShockwaveEffect(target);
                    target.GetDamage(m_actor, 0.4f, false, true, AttackType.Fireball, true);
                }
            });

            damageDelay.AppendInterval(0.15f);
            damageDelay.AppendCallback(delegate {

            Actor target = m_actor.GetRandomActor(false);

                if (target != null)
                {
                    BattleManager.Instance.ShockwaveEffect(target);
                    target.GetDamage(m_actor, 0.4f, false, true, AttackType.Fireball, true);
                }
            });

            damageDelay.AppendInterval(0.25f);
            damageDelay.AppendCallback(delegate {

                Actor target = m_actor.GetRandomActor(false);

                if (target != null)
                {
                    BattleManager.Instance.ShockwaveEffect(target);
                    target.GetDamage(m_actor, 0.4f, false, true, AttackType.Fireball, true);
                }
                // Removed in the fourth callback, after the last hit, whether or not a target was
                // found.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();

            // Cleared at once; the remaining hits land from the sequence in later frames.
            m_actor.SkillRelease = false;
        }
    }
}
