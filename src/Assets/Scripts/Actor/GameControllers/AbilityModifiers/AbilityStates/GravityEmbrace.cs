/*
 * Hits one rear target for full damage and, if it survives and is neither Stationary nor
 * Revivable, swaps it through BattleManager.SwitchFormation. ReleaseInitialize picks the target
 * with GetRearActor(false, false), marks it and starts the Skill2 animation; it also raises the
 * deathblow rank when the super attack requirement is 6 or 7. Once SkillRelease is set, Release
 * applies the Breaker trait, deals the damage and plays a shockwave on the target.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A magic class that does 1x damage and swaps the rear actor with the frontmost actor.
/// </summary>
public class GravityEmbrace : SkillReleaseState {
    /// <summary>
    /// Set in ReleaseInitialize and read in Release, so initialization must run first. It stays
    /// null when GetRearActor finds no target, and Release then deals no damage.
    /// </summary>
    Actor enemyToDamage = null;
    public GravityEmbrace(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_GravityEmbraceFull";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 5;
        IsCloseRange = false;
        IsOverdrive = false;

        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters) {
        //Calls the base method to set up for certain stuff.
        BasicInitialize(Parameters);

        BattleManager.Instance.BlackholeEffect(m_actor);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;

        enemyToDamage = m_actor.GetRearActor(false, false);

        if (enemyToDamage != null) {
            BattleManager.Instance.MarkSplashEffect(enemyToDamage);
        }

        // A requirement of 6 gives a 1.5 rank modifier and the + name; 7 gives 2.25 and ++. Any
        // other value leaves both unchanged.
        if (BattleManager.Instance.SuperAttackHitRequirement == 6) {
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_GravityEmbrace+";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == 7) {
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_GravityEmbrace++";
        }
    }

    protected override void Release(float deltaTime) {
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            m_actor.MotionModifier = 0.7f;

            m_actor.KnockbackSpeedLimiter = 300f;
            m_actor.KnockbackModifier = -40000f;

            //Inflict +100% crippling.
            m_actor.AddOrUpdateTraits(TraitTypes.Breaker, -2, 100);

            if (enemyToDamage != null) {
                enemyToDamage.GetDamage(m_actor, 1f, false, true, AttackType.None, true);

                // The health check runs after GetDamage, so a target killed by this hit is not
                // moved.
                if (!enemyToDamage.Traits.ContainsKey(TraitTypes.Stationary) && enemyToDamage.HealthPercentage > 0 && !enemyToDamage.Traits.ContainsKey(TraitTypes.Revivable)) {
                    enemyToDamage.GhostingEffect.color = new Color32(255, 255, 255, 0);
                    enemyToDamage.GhostingEffect.ghostingEnabled = true;
                    if (enemyToDamage.HealthPercentage > 0 && !enemyToDamage.Traits.ContainsKey(TraitTypes.Stationary) && !enemyToDamage.Traits.ContainsKey(TraitTypes.Revivable)) {
                        BattleManager.Instance.SwitchFormation(true, enemyToDamage);
                    }
                }

                // The shockwave plays whenever a target was picked, including one this hit has
                // killed.
                BattleManager.Instance.ShockwaveEffect(enemyToDamage);
            }

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
