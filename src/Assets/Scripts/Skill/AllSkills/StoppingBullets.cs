/*
 * When SkillRelease is raised, puts the Slow trait on every enemy for 10 s. It also puts the Weak
 * trait on the caster for the same 10 s, then clears the flag so this happens once.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoppingBullets : SkillReleaseState
{
    public StoppingBullets(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.ghostingEnabled = true;
    }
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            // The enemy list is fetched at release time, so it holds whoever is on the opposing
            // side at that moment.
            List<Actor> enemies = m_actor.GetActors(false);

            for (int a = 0; a < enemies.Count; a++)
            {
                enemies[a].AddOrUpdateTraits(TraitTypes.Slow, 10f, 100, true);
            }

            m_actor.AddOrUpdateTraits(TraitTypes.Weak, 10f, 100, true);

            m_actor.SkillRelease = false;
        }
    }
}
