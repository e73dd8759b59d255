/*
 * Runs an overdrive skill costing 200 with a 2-second cast: it plays the skill animation, and once
 * the actor's SkillRelease flag is raised it shows the spell effect, gives Aegis to each actor
 * from GetActors(true), then clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Sanctuary : SkillReleaseState
{
    public Sanctuary(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        IsRechargingBP = false;
        Cost = 200;
        CastTime = 2.0f;

        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        //set skill animation
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1,
            delegate
            {
                // The state returns to Idle only when the unlooped animation finishes.
                m_actor.SetState(StateTypes.Idle);
            }
        );
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            List<Actor> allies = m_actor.GetActors(true); //allies

            for (int i = 0; i < allies.Count; i++)
            {
                allies[i].AddOrUpdateTraits(TraitTypes.Aegis, 5.0f, 100);
            }

            // Clearing the flag applies the buff once per raise, not on every frame that Release
            // runs.
            m_actor.SkillRelease = false;
        }
    }
}
