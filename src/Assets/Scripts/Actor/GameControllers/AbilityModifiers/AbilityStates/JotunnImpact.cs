using DG.Tweening;
using UnityEngine;

/// <summary>
/// A physical class that does 1.5x damage.
/// </summary>
public class JotunnImpact : SkillReleaseState {

    public JotunnImpact(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_JotunnImpact";
        State = Release;

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 3;
        IsCloseRange = false;
        IsOverdrive = false;

        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters) {
        //Calls the base method to set up for certain stuff.
        BasicInitialize(Parameters);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => {
            m_actor.SetState(StateTypes.Idle);
        });

        if (BattleManager.Instance.SuperAttackHitRequirement == 6) {
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_JotunnImpact+";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == 7) {
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_JotunnImpact++";
        }
    }

    protected override void Release(float deltaTime) {
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            m_actor.MotionModifier = 1.5f;

            //Spawn projectile from the database.
            BattleManager.NewProjectile(ProjectileType.hammer01, m_actor, "stop", 0f, 0f);

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
