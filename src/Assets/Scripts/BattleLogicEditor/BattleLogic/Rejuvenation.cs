/*
 * Gives every actor on the caster's side Regen together with Slow when SkillRelease is raised.
 * ReleaseInitialize plays Skill2 with ghosting and returns to Idle when the animation ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Rejuvenation inherits from SkillReleaseState and manages the behaviour of Rejuvenation state in the battle logic.
/// </summary>
public class Rejuvenation : SkillReleaseState
{
    #region BuildUp Phase
    public Rejuvenation(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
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
            List<Actor> playerList = m_actor.GetActors(true);
            for (int i = 0; i < playerList.Count; i++)
            {
                // Both traits go to each ally with the same arguments, so Regen never arrives
                // without Slow.
                playerList[i].AddOrUpdateTraits(TraitTypes.Regen, 10f, 100, true);
                playerList[i].AddOrUpdateTraits(TraitTypes.Slow, 10f, 100, true);
            }
            // Cleared so the pair of traits is applied only once per raised flag.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
