/*
 * Impale, a close-range skill costing 3 whose effect depends on the caster's health when the
 * release frame comes. Above a quarter of health it stabs the frontmost enemy once. Below that it
 * makes a sacrificial DamageEnemy attack carrying the Marked trait and then sets the caster's own
 * Health to 0.
 */
using UnityEngine;

public class Impale : SkillReleaseState
{
    public Impale(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Fatal_Impale";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 1f;

        IsCloseRange = true;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // The frontmost enemy is fetched before the branch, but only the normal branch uses
            // it.
            Actor enemy = m_actor.GetFrontmostActor(false);

            // The check is strict: 0.25 itself takes the normal stab, and 0.2 takes the
            // sacrificial branch.
            if (m_actor.HealthPercentage < 0.25f)
            {
                m_actor.MotionModifier = 2f;
                m_actor.DamageEnemy(TraitTypes.Marked, 20f, 1f, false, false, AttackType.Impale, string.Empty);
                // The caster's health is zeroed after its attack, so the damage is dealt before
                // the caster drops.
                m_actor.Health = 0;
            }
            else
            {
                m_actor.MotionModifier = 1f;
                // If there is no frontmost enemy, the normal branch deals nothing.
                if (enemy != null) enemy.GetDamage(m_actor, 1f, false, true, AttackType.Impale, true);
            }

            m_actor.SkillRelease = false;
        }
    }
}
