/*
 * Implements a ranged fire strike on the rear target, with a fallback. When GetRearActor finds
 * nobody and GetActors(true) returns at most one actor, the target becomes
 * BattleManager.Instance.AllyLeader. The camera focuses on the target and the flare effect plays.
 * A DOTween sequence with no interval then adds Coatburn to the caster and calls GetDamage on the
 * target. The sequence stays in SkillSequenceList until that callback removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SolarFlare : SkillReleaseState
{
    public SolarFlare(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
        : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Solar_Flare";
        IsRechargingBP = false;
        Cost = 0;
        CastTime = 2;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    private float attackDelayTime;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 2.5f;
            m_actor.KnockbackModifier = 250;
            var allyActors = m_actor.GetActors(true);
            Debug.Log("count:" + allyActors.Count);
            var target = m_actor.GetRearActor();
            // Both conditions are needed for the fallback: with two or more actors on the caster's
            // side, a missing rear target leaves target null and nothing is damaged.
            if (allyActors.Count <= 1 && target == null)
            {
                target = BattleManager.Instance.AllyLeader;
            }
            if (target != null)
            {
                BattleManager.Instance.MarkSplashEffect(target);
                CameraFocusOnActor.Instance.SetActor(target, 0, true);
                BattleManager.Instance.SolarFlareEffect(target);
            }

            AudioController.Play("solar_impact");
            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            // The callback captures target, so the fallback chosen above is the actor that gets
            // hit.
            damageDelay.AppendCallback(delegate ()
            {
                if (target != null)
                {
                    AudioController.Play("infernofist");
                    // Coatburn goes on the caster immediately before GetDamage, and only when
                    // there is a target.
                    m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, -2, 100, false);
                    target.GetDamage(m_actor, 1, true, true, AttackType.Fireball, true);
                }
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();
            m_actor.SkillRelease = false;
        }
    }
}
