/*
 * Close-range skill with no cast time that kicks the frontmost actor and then deals a hit with
 * heavy knockback. A target that can be moved, cannot be revived and has health above zero is
 * first ghosted white and shifted by a formation switch. ReleaseInitialize starts the Skill3
 * animation, which returns the actor to Idle, and turns on yellow ghosting. Release acts once for
 * each time SkillRelease is set.
 */
using DG.Tweening;
using UnityEngine;

public class SerpentWaltz : SkillReleaseState
{

    public SerpentWaltz(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_SerpentWaltz";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 0f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;

    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            // Order and Chaos variants scale motion 10% below or above the neutral 3.
            if(m_actor.BaseStats.CharacterType == CharacterTypes.LonginusOrder)
            {
                m_actor.MotionModifier = 2.7f;
            }
            else
                if (m_actor.BaseStats.CharacterType == CharacterTypes.LonginusChaos)
                {
                    m_actor.MotionModifier = 3.3f;
                }
                else
                {
                    m_actor.MotionModifier = 3f;
                }

            // With no frontmost actor, no sound plays and no damage is dealt, but the flag is
            // still cleared below.
            Actor target = m_actor.GetFrontmostActor();

            if (target != null)
            {
                AudioController.Play("waltz_kick");

                // Stationary and Revivable targets, and targets at zero health, are still hit but
                // are not moved.
                if (!target.Traits.ContainsKey(TraitTypes.Stationary) && !target.Traits.ContainsKey(TraitTypes.Revivable))
                {
                    if (target.HealthPercentage > 0)
                    {
                        target.GhostingEffect.color = new Color32(255, 255, 255, 0);
                        target.GhostingEffect.ghostingEnabled = true;

                        BattleManager.Instance.SwitchFormation(false, target);
                    }
                }

                // A debuffed target raises the damage argument from 1 to 2 and switches the attack
                // type from Jotunn to Napalm. Both branches use the same 350 speed limit and 40000
                // knockback.
                if (target.HasDebuff)
                {
                    target.sb.ShowText("h_extraDamage", Color.yellow, 1f);

                    m_actor.KnockbackSpeedLimiter = 350;
                    m_actor.KnockbackModifier = 40000;
                    m_actor.DamageEnemy(TraitTypes.None, 0, 2, attackType: AttackType.Napalm);
                }
                else
                {
                    m_actor.KnockbackSpeedLimiter = 350;
                    m_actor.KnockbackModifier = 40000;
                    m_actor.DamageEnemy(TraitTypes.None, 0, 1, attackType: AttackType.Jotunn);
                }
            }

            m_actor.SkillRelease = false;
        }
    }
}
