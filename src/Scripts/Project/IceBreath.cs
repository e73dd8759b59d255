/*
 * IceBreath, an instant breath costing 5. It spreads its damage over a DOTween sequence of six
 * timed ice hits against every enemy found at release. The sequence is added to BattleManager's
 * SkillSequenceList while it runs and removed in its last callback. The caster's SkillRelease flag
 * is cleared at once, even though the damage lands over the next second or so.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class IceBreath : SkillReleaseState
{
    public IceBreath(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Blizzard_Breath";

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

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
    }

    protected override void Release(float deltaTime)
    {
        if (!m_actor.SkillRelease) return;
        m_actor.MotionModifier = 0.5f;
        m_actor.KnockbackModifier = 100;
        // The enemy list is captured once. Every later tick reuses this list and only rechecks
        // entries for null.
        List<Actor> enemies = m_actor.GetActors(false);

        BattleManager.Instance.IceBreathEffect(m_actor);
        Sequence damageDelay = DOTween.Sequence();
        // The sequence is registered before it is built and removed by its final callback, so it
        // stays in SkillSequenceList for its whole run.
        BattleManager.Instance.SkillSequenceList.Add(damageDelay);
		AudioController.Play("blizzard");
		AudioController.Play("dragon_roar03");

        // The hits land at 0.4, 0.55, 0.75, 0.9, 1.05 and 1.15 seconds, with factors 0.05, 0.1,
        // 0.15, 0.15, 0.2 and 0.35, which add up to 1.0.
        damageDelay.AppendInterval(0.4f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null) enemy.GetDamage(m_actor, 0.05f, false, true, AttackType.Ice, true);
            }
        });

        damageDelay.AppendInterval(0.15f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null) enemy.GetDamage(m_actor, 0.1f, false, true, AttackType.Ice, true);
            }
        });
        damageDelay.AppendInterval(0.2f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null) enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Ice, true);
            }
        });

        damageDelay.AppendInterval(0.15f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null) enemy.GetDamage(m_actor, 0.15f, false, true, AttackType.Ice, true);
            }
        });
        damageDelay.AppendInterval(0.15f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null) enemy.GetDamage(m_actor, 0.2f, false, true, AttackType.Ice, true);
            }
        });
        damageDelay.AppendInterval(0.1f);
        damageDelay.AppendCallback(() =>
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Actor enemy = enemies[i];
                if (enemy != null)
                {
                    m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2, 100, false);
                    enemy.GetDamage(m_actor, 0.35f, false, true, AttackType.Ice, true);
                }

            }
            // The removal sits inside the last callback, so the sequence leaves the list only
            // after the final hit.
            BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
        }).Play();

        // This runs right after Play, before any callback fires, so the release guard closes while
        // the hits are still pending.
        m_actor.SkillRelease = false;
    }
}
