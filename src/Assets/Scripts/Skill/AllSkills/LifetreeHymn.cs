using System.Collections.Generic;
using UnityEngine;

public class LifetreeHymn : SkillReleaseState
{
    #region Constructors
    /// <summary>
    /// Create an instance of LifetreeHymn.
    /// </summary>
    /// <param name="actor">Actor that owns the state.</param>
    public LifetreeHymn(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        IsOverdrive = false;
        OverdriveType = type;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Initialize the state to its starting point.
    /// </summary>
    /// <param name="Parameters">Parameters for the state.</param>
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    /// <summary>
    /// Method for the different code paths for the state.
    /// </summary>
    /// <param name="deltaTime">Time since the last frame.</param>
    protected override void Release(float deltaTime)
    {
        // The flag is cleared after the loop so the trait is handed out once per release signal.
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            // No filter is applied, so every actor in AllActors gets the trait, including the
            // caster and actors on either side.
            List<Actor> actors = BattleManager.Instance.AllActors;
            for (int i = 0; i < actors.Count; i++)
            {
                actors[i].AddOrUpdateTraits(TraitTypes.Magemind, 10, 100, true);
            }
            m_actor.SkillRelease = false;
        }
    }
    #endregion
}
