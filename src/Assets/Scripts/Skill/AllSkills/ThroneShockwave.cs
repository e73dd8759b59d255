/*
 * Single heavy hit on every enemy. When SkillRelease is raised, it sets the caster's motion and
 * knockback modifiers and plays the impact. It shows the shockwave on the frontmost enemy and aims
 * the camera at the rear enemy. After 0.25 s a DOTween callback deals Dark damage at multiplier
 * 1.75 to each enemy in the list taken at release.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ThroneShockwave : SkillReleaseState
{
    private float attackDelayTime = 0f;

    public ThroneShockwave(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Dimensional_Ripple";
        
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
            m_actor.MotionModifier = 1f;
            m_actor.KnockbackModifier = 250f;
            AudioController.Play("ripple_impact");

            // Enemy list taken at release time; the delayed hit uses this same list, checking each
            // entry for null.
            List<Actor> enemies = m_actor.GetActors(false);

            // The frontmost enemy only places the visual effect, and the rear enemy only places
            // the camera; damage goes to every enemy in the list.
            Actor target = m_actor.GetFrontmostActor(false);
            Actor target02 = m_actor.GetRearActor(false, false);

            CameraFocusOnActor.Instance.SetActor(target02, 100f, true);

            BattleManager.Instance.ThroneShockwaveEffect(target);

            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);

            damageDelay.AppendInterval(0.25f);
            // One callback deals all the damage and then takes the sequence out of
            // SkillSequenceList.
            damageDelay.AppendCallback(delegate {

                for (int e = 0; e < enemies.Count; e++)
                {
                    Actor enemy = enemies[e];

                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 1.75f, false, true, AttackType.Dark, true);
                    }
                }
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();
            
            // Cleared so the hit is scheduled once per raise of the flag.
            m_actor.SkillRelease = false;
        }
    }
}
