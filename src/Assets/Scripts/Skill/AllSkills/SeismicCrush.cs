/*
 * Implements a close-range crush whose strength depends on a tier, read from
 * BattleManager.SuperAttackHitRequirement in ReleaseInitialize. The tier sets a knockback bonus, a
 * debuffTrait code, the caster's DeathblowRankModifier and the displayed SkillName; Release reads
 * the first two. On release, the frontmost enemy is pushed through SwitchFormation unless it is at
 * zero health, Stationary or Revivable. DamageEnemy is then called with a trait and value that
 * depend on the tier, any buffs on the target are stripped, and a shockwave effect plays on it.
 */
using UnityEngine;
using DG.Tweening;

public class SeismicCrush : SkillReleaseState
{
    public SeismicCrush(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_SeismicCrushFull";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 0;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    /// <summary>
    /// This is added to the base knockback of 1500: it is 0, 250 or 500 depending on the tier.
    /// </summary>
    private int KnockbackBonus;
    /// <summary>
    /// Tier code read by Release: 0 passes None with 1, 1 passes Cripple with 1.25f, and 2 passes
    /// Defenseless with 1.45f to DamageEnemy.
    /// </summary>
    private int debuffTrait;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        // Both values are reset on every cast, so a tier from an earlier cast does not carry over
        // when neither status matches.
        KnockbackBonus = 0;
        debuffTrait = 0;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
        // The two independent checks compare one value against different statuses, so at most one
        // of them matches. With no match, the zeroed values stand.
        if (BattleManager.Instance.SuperAttackHitRequirement == (int)SuperAttackStatus._3_3_1)
        {
            KnockbackBonus = 250;
            debuffTrait = 1;
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_SeismicCrush+";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == (int)SuperAttackStatus._3_3_2)
        {
            KnockbackBonus = 500;
            debuffTrait = 2;
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_SeismicCrush++";
        }
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 1;
            m_actor.KnockbackSpeedLimiter = 0;
            // Example: tier 2 gives 1500 + 500 = 2000.
            m_actor.KnockbackModifier = 1500 + KnockbackBonus;


            var target = m_actor.GetFrontmostActor();
            if (target != null)
            {
                AudioController.Play("impact_heavy");
                // The push is skipped for targets at zero health, Stationary targets and Revivable
                // targets. The damage call below still runs for them.
                if (target.HealthPercentage > 0 && !target.Traits.ContainsKey(TraitTypes.Stationary) && !target.Traits.ContainsKey(TraitTypes.Revivable))
                {
                    target.GhostingEffect.color = new Color32(255, 255, 255, 0);
                    target.GhostingEffect.ghostingEnabled = true;
                    BattleManager.Instance.SwitchFormation(true, target);
                }
            }

            if (debuffTrait == 2)
            {
                m_actor.DamageEnemy(TraitTypes.Defenseless, 0, 1.45f, false, true);
                if(target != null) {
                    // The tiered branches play their own effect on the target before stripping
                    // buffs, and only when a target exists.
                    BattleManager.Instance.MammothTuskEffect(target);
                    if (target.HasBuff)
                    {
                        target.RemoveTraits(true);
                        AudioController.Play("buffremove");
                        BattleManager.Instance.DebuffRemoveEffect(target);
                    }
                }
            }
            else if (debuffTrait == 1)
            {
                m_actor.DamageEnemy(TraitTypes.Cripple, 0, 1.25f, false, true);
                if(target != null) {
                    BattleManager.Instance.ScorpionStingEffect(target);
                    if (target.HasBuff)
                    {
                        target.RemoveTraits(true);
                        AudioController.Play("buffremove");
                        BattleManager.Instance.DebuffRemoveEffect(target);
                    }
                }
            }
            else
            {
                m_actor.DamageEnemy(TraitTypes.None, 0, 1, false, true);
                if (target != null && target.HasBuff)
                {
                    target.RemoveTraits(true);
                    AudioController.Play("buffremove");
                    BattleManager.Instance.DebuffRemoveEffect(target);
                }
            }

            BattleManager.Instance.ShockwaveEffect(target);
            m_actor.SkillRelease = false;

        }
    }
}
