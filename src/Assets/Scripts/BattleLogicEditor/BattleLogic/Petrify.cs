/*
 * Petrifies the frontmost opponent when SkillRelease is raised. ReleaseInitialize plays Skill3
 * with ghosting enabled and returns to Idle on completion. Release applies Petrified once and then
 * clears the flag.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Petrify inherits from SkillReleaseState and manages the behaviour of Petrify state in the battle logic.
/// </summary>
public class Petrify : SkillReleaseState
{
    #region BuildUp Phase
    public Petrify(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
            BattleManager.Instance.SpellActivateEffect(m_actor);
            Actor enemy = m_actor.GetFrontmostActor(false);
            // With no opponent present nothing is applied, but the flag below is still cleared so
            // the state does not retry every frame.
            if (enemy != null)
            {
                enemy.AddOrUpdateTraits(TraitTypes.Petrified, 10f, 100, true);
            }
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
