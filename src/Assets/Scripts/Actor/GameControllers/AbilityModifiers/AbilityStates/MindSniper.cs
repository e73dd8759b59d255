using DG.Tweening;
using UnityEngine;

/// <summary>
/// A mind projectile class that does 1.5x damage.
/// </summary>
public class MindSniper : SkillReleaseState {

    public MindSniper(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_MindSniper";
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
            SkillName = "d_MindSniper+";
        }
        if (BattleManager.Instance.SuperAttackHitRequirement == 7) {
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_MindSniper++";
        }
    }

    protected override void Release(float deltaTime) {
        if (m_actor.SkillRelease) {
            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            m_actor.MotionModifier = 1.5f;

            //Spawn projectile from the database.
            if (m_actor.IsEnemy) {
                BattleManager.NewProjectile(ProjectileType.mind01e, m_actor, "stop", 0f, 0f);
            } else {
                BattleManager.NewProjectile(ProjectileType.mind01, m_actor, "stop", 0f, 0f);   
            }

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
