/*
 * Sets up a ranged, three-cost skill whose release plays four whoosh-then-hit beats, each striking
 * one randomly chosen actor for one unit of Napalm damage. ReleaseInitialize starts the Skill1
 * animation, which returns the actor to Idle when it ends, and turns on yellow ghosting. Release
 * is then called with deltaTime and acts only while m_actor.SkillRelease is true. The hits run on
 * a DOTween sequence held in BattleManager.Instance.SkillSequenceList until its last callback
 * removes it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NapalmCrush : SkillReleaseState
{
    /// <summary>
    /// The constructor only wires the two state delegates and the skill's fixed cost and cast data,
    /// and passes the optional type through as OverdriveType.
    /// </summary>
    public NapalmCrush(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_NapalmCrush";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5.0f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;

        // Only a SuperAttackHitRequirement of exactly 7 gives the plus variant with a 1.5
        // DeathblowRankModifier; any other value keeps the base name and modifier.
        if (BattleManager.Instance.SuperAttackHitRequirement == 7)
        {
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_NapalmCrush+";
        }
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
           
            // Order and Chaos variants of this character scale motion 15% below or above the
            // neutral 1.
            if(m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesOrder)
            {
                m_actor.MotionModifier = 0.85f;
            }
            else
                if (m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesChaos)
                {
                    m_actor.MotionModifier = 1.15f;
                }
                else
                {
                    m_actor.MotionModifier = 1;
                }

            m_actor.KnockbackModifier = 100;

            var laserDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(laserDelay);

            // The whoosh plays at 1.0s and the first hit lands at 1.2s; each later pair comes 0.7s
            // after the one before, so hits land at 1.2, 1.9, 2.6 and 3.3 seconds.
            laserDelay.AppendInterval(1f);
            laserDelay.AppendCallback(delegate 
            {
                AudioController.Play("napalm_whoosh");
            });

            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(delegate
            {
                // A new random actor is drawn for every hit, so the same actor may be struck more
                // than once; a null result skips that hit without stopping the sequence.
                var target = m_actor.GetRandomActor();
                if (target != null)
                {
                    target.GetDamage(m_actor, 1, false, attackType: AttackType.Napalm);
                }

            });

            laserDelay.AppendInterval(0.5f);
            laserDelay.AppendCallback(delegate
            {
                AudioController.Play("napalm_whoosh");
            });

            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(delegate
            {
                var target = m_actor.GetRandomActor();
                if (target != null)
                {
                    target.GetDamage(m_actor, 1, false, attackType: AttackType.Napalm);
                }

            });

            laserDelay.AppendInterval(0.5f);
            laserDelay.AppendCallback(delegate
            {
                AudioController.Play("napalm_whoosh");
            });

            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(delegate 
            {
                var target = m_actor.GetRandomActor();
                if (target != null)
                {
                    target.GetDamage(m_actor, 1, false, attackType: AttackType.Napalm);
                }

            });

            laserDelay.AppendInterval(0.5f);
            laserDelay.AppendCallback(delegate
            {
                AudioController.Play("napalm_whoosh");
            });

            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(delegate 
            {
                var target = m_actor.GetRandomActor();
                if (target != null)
                {
                    target.GetDamage(m_actor, 1, false, attackType: AttackType.Napalm);
                }

                // The removal sits in the final hit callback, so the sequence stays registered for
                // its whole 3.3 second run.
                BattleManager.Instance.SkillSequenceList.Remove(laserDelay);
            });

            laserDelay.Play();

            // Clearing the flag means one release schedules exactly one sequence, even though
            // Release keeps being called.
            m_actor.SkillRelease = false;
        }
    }
}
