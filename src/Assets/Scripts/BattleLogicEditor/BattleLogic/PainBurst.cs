/*
 * Gives a skill state that hits every actor on the opposing side once its release flag is raised.
 * ReleaseInitialize starts the Skill3 animation, which returns the caster to Idle when it ends,
 * and enables ghosting. Release is the per-frame State that waits for SkillRelease.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// PainBurst inherits from SkillReleaseState and manages the behaviour of PainBurst state in the battle logic.
/// </summary>
public class PainBurst : SkillReleaseState
{
    #region BuildUp Phase
    public PainBurst(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
            // Stays false unless the caster already holds Venom or Slow, so the hits below can
            // only crit in that case, and the caster also gains Focused.
            bool ableToCrit = false;
            List<Actor> enemyList = m_actor.GetActors(false);
            if (m_actor.Traits.ContainsKey(TraitTypes.Venom) || m_actor.Traits.ContainsKey(TraitTypes.Slow))
            {
                m_actor.AddOrUpdateTraits(TraitTypes.Focused, 10f, 100, true);
                ableToCrit = true;
            }
            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].GetDamage(m_actor, 1, ableToCrit, false, AttackType.None, true);
            }
            // Clearing the flag makes the damage one-shot; without it every later frame would hit
            // all enemies again.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
