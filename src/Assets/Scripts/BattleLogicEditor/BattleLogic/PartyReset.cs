/*
 * Strips traits from each actor on the caster's side and plays a dispel effect for each one.
 * ReleaseInitialize starts the Skill1 animation, enables ghosting and returns to Idle on
 * completion. Release acts once each time SkillRelease is raised. No Cost is assigned here, so the
 * value comes from the base class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Elysia Skill - Penicillin
/// PartyReset inherits from SkillReleaseState and manages the behaviour of PartyReset state in the battle logic.
/// </summary>
public class PartyReset : SkillReleaseState
{
    #region BuildUp Phase
    public PartyReset(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Penicillin";
        IsRechargingBP = false;
        CastTime = 2;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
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
            List<Actor> allyList = m_actor.GetActors(true);
            AudioController.Play("dispel");
            for (int i = 0; i < allyList.Count; i++)
            {
                BattleManager.Instance.DispelEffect(allyList[i]);
                // Runs for every entry GetActors(true) returns, with no filtering of the caster or
                // of null entries.
                allyList[i].RemoveAllTraits(false);
            }
            // Reset so the dispel does not repeat on the next frame.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
