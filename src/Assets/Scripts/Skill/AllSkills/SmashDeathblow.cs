/*
 * Implements a tiered version of the knockback strike, with the tier read from
 * BattleManager.SuperAttackHitRequirement in ReleaseInitialize. Tiers _3_3_1 and _3_3_2 raise the
 * knockback by 250 or 500, set the caster's DeathblowRankModifier to 1.5 or 2.25, and rename the
 * skill. Release pushes the frontmost target unless it is Stationary or blocking, then calls
 * DamageEnemy with Weak, Cripple or Defenseless, each with 1f. No buffs are removed and no
 * tier-specific effect plays. The shockwave plays on the caster.
 */
using UnityEngine;
using DG.Tweening;

public class SmashDeathblow : SkillReleaseState
{
    public SmashDeathblow(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Seismic_Slash";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 0;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    private int KnockbackBonus;
    /// <summary>
    /// Tier code read by Release: 0 gives Weak, 1 gives Cripple, and 2 gives Defenseless.
    /// </summary>
    private int debuffTrait;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        // This is reset on every cast, so a cast where neither status matches gets the base tier.
        KnockbackBonus = 0;
        debuffTrait = 0;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
        if (BattleManager.Instance.SuperAttackHitRequirement == (int)SuperAttackStatus._3_3_1)
        {
            KnockbackBonus = 250;
            debuffTrait = 1;
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "Seismic Slash +";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == (int)SuperAttackStatus._3_3_2)
        {
            KnockbackBonus = 500;
            debuffTrait = 2;
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "Seismic Slash ++";
        }
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 0.5f;
            m_actor.KnockbackSpeedLimiter = 0;
            // Example: tier 1 gives 1500 + 250 = 1750. The motion modifier here is 0.5, compared
            // with 1.5 in Smash.
            m_actor.KnockbackModifier = 1500 + KnockbackBonus;
            var target = m_actor.GetFrontmostActor();
            // A single combined condition covers all cases: targets that are null, Stationary or
            // blocking skip the push, but DamageEnemy below is called either way.
            if (target != null && !target.Traits.ContainsKey(TraitTypes.Stationary) && target.CurrentState != target.States[StateTypes.Block])
            {
                target.GhostingEffect.color = new Color32(255, 255, 255, 0);
                target.GhostingEffect.ghostingEnabled = true;
                BattleManager.Instance.SwitchFormation(true, target);
            }

            if (debuffTrait == 2)
            {
                m_actor.DamageEnemy(TraitTypes.Defenseless, 0, 1f, false, true);
            }
            else if (debuffTrait == 1)
            {
                m_actor.DamageEnemy(TraitTypes.Cripple, 0, 1f, false, true);
            }
            else
            {
                m_actor.DamageEnemy(TraitTypes.Weak, 0, 1f, false, true);
            }

            BattleManager.Instance.ShockwaveEffect(m_actor);
            m_actor.SkillRelease = false;

        }
    }
}
