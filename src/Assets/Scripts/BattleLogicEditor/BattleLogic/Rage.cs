/*
 * Grants Berserk to one random actor on the caster's side when SkillRelease is raised, along with
 * a sound and a visual effect. ReleaseInitialize plays Skill2, enables ghosting and returns to
 * Idle when the animation ends.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Rage inherits from SkillReleaseState and manages the behaviour of Rage state in the battle logic.
/// </summary>
public class Rage : SkillReleaseState
{
    #region BuildUp Phase
    public Rage(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Rage";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1;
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
            // Picks at random from the caster's own side. A null result skips the buff, the sound
            // and the effect together.
            Actor ally = m_actor.GetRandomActor(true);
            if (ally != null)
            {
                ally.AddOrUpdateTraits(TraitTypes.Berserk, 10f, 100, true);
                AudioController.Play("attackbuff01");
                BattleManager.Instance.RageEffect(ally);
            }
            // Cleared whether or not an ally was found, so an empty pick does not retry on later
            // frames.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
