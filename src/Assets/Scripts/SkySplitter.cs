/*
 * Close-range single-hit skill. Release deals one unit of damage with 300 knockback, then plays a
 * shockwave effect and an impact sound, once for each time SkillRelease is set.
 */
using DG.Tweening;
using UnityEngine;

public class SkySplitter : SkillReleaseState
{

    public SkySplitter(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_SkySplitter";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5.0f;
        IsCloseRange = true;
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

        // Yellow ghosting is the default. A SuperAttackHitRequirement of 6 overrides it with
        // green, the plus name and a 1.5 modifier; a value of 7 gives orange, the double-plus name
        // and 2.25. Both checks test for equality, so at most one applies, and any other value
        // keeps the base skill.
        if (BattleManager.Instance.SuperAttackHitRequirement == 6)
        {
            m_actor.GhostingEffect.color = new Color32(60, 255, 145, 0);
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_SkySplitter+";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == 7)
        {
            m_actor.GhostingEffect.color = new Color32(255, 160, 60, 0);
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_SkySplitter++";
        }
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 3f;
            m_actor.KnockbackModifier = 300;
            m_actor.DamageEnemy(TraitTypes.None, 0, 1);

            BattleManager.Instance.ShockwaveEffect(m_actor);

            AudioController.Play("zulfiqar_impact");

            m_actor.SkillRelease = false;
        }
    }
}
