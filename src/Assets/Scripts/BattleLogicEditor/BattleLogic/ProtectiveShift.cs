/*
 * Shields the caster once per raised SkillRelease flag. The constructor sets a cast time of 5 and
 * marks the skill as not close-range. ReleaseInitialize plays Skill2 with ghosting and returns to
 * Idle when the animation ends.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// ProtectiveShift inherits from SkillReleaseState and manages the behaviour of ProtectiveShift state in the battle logic.
/// </summary>
public class ProtectiveShift : SkillReleaseState
{
    #region BuildUp Phase
    public ProtectiveShift(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, delegate
        {
            m_actor.SetState(StateTypes.Idle, new object[0]);
        });

        m_actor.GhostingEffect.ghostingEnabled = true;
    }
    #endregion BuildUp Phase

    #region Release Phase
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            // Shield goes on the caster only; no allies or opponents are touched by this skill.
            m_actor.AddOrUpdateTraits(TraitTypes.Shield, 10f, 100, true);
            // Cleared so the shield is added once per raised flag rather than on every frame.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
