/*
 * Implements a ranged projectile skill. It first marks the actor returned by GetRearActor, then
 * launches a slowbomb01 projectile from the caster. ReleaseInitialize plays Skill1 and turns on
 * red ghosting. Release sets the caster's motion and knockback values before it spawns the
 * projectile, then clears SkillRelease so the skill fires only once.
 */
using UnityEngine;
using DG.Tweening;

public class SlowBomb : SkillReleaseState
{
    public SlowBomb(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
        : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Hypnotic_Flare";
        IsRechargingBP = false;
        Cost = 2;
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
            m_actor.MotionModifier = 1;
            // The knockback value is set on the caster before the projectile is spawned below.
            m_actor.KnockbackModifier = 700;
            var target = m_actor.GetRearActor();
            if (target != null)
            {
                BattleManager.Instance.MarkSplashEffect(target);
                // Marked is applied at once, ahead of the projectile, and only when GetRearActor
                // found a target.
                target.AddOrUpdateTraits(TraitTypes.Marked, 20, 100, false);
            }
            BattleManager.NewProjectile(ProjectileType.slowbomb01, m_actor);
            AudioController.Play("infernofist");
            m_actor.SkillRelease = false;
        }
    }
}
