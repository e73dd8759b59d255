using DG.Tweening;
using UnityEngine;

/// <summary>
/// A shoot class that does 1.5x damage.
/// </summary>
public class FalconFeign : SkillReleaseState {

    public FalconFeign(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_FalconFeign";
        State = Release;

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 0;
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
    }

    protected override void Release(float deltaTime) {
        if (m_actor.SkillRelease) {
            if (BattleManager.Instance.SuperAttackHitRequirement == 6) {
                m_actor.DeathblowRankModifier = 1.5f;
                SkillName = "d_FalconFeign+";
            }
            if (BattleManager.Instance.SuperAttackHitRequirement == 7) {
                m_actor.DeathblowRankModifier = 2.25f;
                SkillName = "d_FalconFeign++";
            }

            //Overwrite the modifier and knockback speed limiter because it cannot be changed after this point.
            if (m_actor.BaseStats.CharacterType == CharacterTypes.ApollonOrder) {
                m_actor.MotionModifier = 1.725f;
            } else if(m_actor.BaseStats.CharacterType == CharacterTypes.ApollonChaos) {
                m_actor.MotionModifier = 1.275f;
            } else {
                m_actor.MotionModifier = 1.5f;
            }


            //Spawn projectile from the database.
            BattleManager.NewProjectile(ProjectileType.arrow06, m_actor, "stop", 0f, 0f);

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
