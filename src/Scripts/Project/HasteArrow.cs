/*
 * HasteArrow fires a single projectile on the release frame, after setting the motion and
 * knockback modifiers on the caster. During the cast it turns on red ghosting.
 */
using UnityEngine;

public class HasteArrow : SkillReleaseState
{
    public HasteArrow(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Ravenwing";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 1.5f;

        IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });

        // Color32 takes bytes, so this is red with zero alpha.
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
		if (!m_actor.SkillRelease) return;

		m_actor.MotionModifier = 1f;
		// Both modifiers are set on the actor before the projectile is created.
		m_actor.KnockbackModifier = 75f;
		BattleManager.NewProjectile(ProjectileType.hastearrow01, m_actor, "stop");

		m_actor.SkillRelease = false;
    }
}
