using DG.Tweening;
using UnityEngine;

/// <summary>
/// A physical class whose deathblow rank rises at the highest super attack requirement.
/// </summary>
public class Avalanche : SkillReleaseState {

    public Avalanche(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_Avalanche";
        State = Release;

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

        BattleManager.Instance.SpellActivateEffect(m_actor);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => {
            m_actor.SetState(StateTypes.Idle);
        });

        if (BattleManager.Instance.SuperAttackHitRequirement == 7) {
            m_actor.DeathblowRankModifier = 1.5f;
            SkillName = "d_Avalanche+";
        }
    }

    protected override void Release(float deltaTime) {

    }
}
