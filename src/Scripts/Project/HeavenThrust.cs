/*
 * HeavenThrust, costing 3, hits every enemy once at full damage factor and then makes the caster
 * Weak. It sets no SkillName, CastTime or IsCloseRange, so those keep their base-class values, and
 * it plays the Skill3 animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeavenThrust : SkillReleaseState
{
    public HeavenThrust(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        IsRechargingBP = false;
        Cost = 3;

		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (!m_actor.SkillRelease) return;


        BattleManager.Instance.SpellActivateEffect(m_actor);

        List<Actor> enemies = m_actor.GetActors(false);
        for (int i = 0; i < enemies.Count; i++)
        {
            // Every non-null enemy takes one hit at factor 1. Null entries in the list are
            // skipped.
            if (enemies[i] != null) enemies[i].GetDamage(m_actor, 1f, false, false, AttackType.None, true);
        }

        // The caster gets the Weak trait only after the damage has been dealt.
        m_actor.AddOrUpdateTraits(TraitTypes.Weak, 10, 100, true);

        m_actor.SkillRelease = false;
    }
}
