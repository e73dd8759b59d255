/*
 * Gives the caster Cleave and deals one strike through DamageEnemy when SkillRelease is raised.
 * The skill is flagged close-range with a cast time of 5. ReleaseInitialize plays Skill3 with
 * ghosting and returns to Idle when done.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// RageBurst inherits from SkillReleaseState and manages the behaviour of RageBurst state in the battle logic.
/// </summary>
public class RageBurst : SkillReleaseState
{
    #region BuildUp Phase
    public RageBurst(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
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
            // Cleave is applied before the strike, so the DamageEnemy call that follows already
            // runs with the trait present.
            m_actor.AddOrUpdateTraits(TraitTypes.Cleave, 10f, 100, true);
            m_actor.DamageEnemy(TraitTypes.None, 0, 1, false, false, AttackType.None, string.Empty, false);
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
