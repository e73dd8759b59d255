/*
 * Buffs the caster's team once SkillRelease is raised. Every other non-null ally gets the
 * Steadfast and Teamworking traits for 8 s, plus a SteelHeart effect. The sound plays once per
 * release, not once per ally.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteelHeart : SkillReleaseState
{
    public SteelHeart(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Vicious_Alliance";

        IsRechargingBP = false;
        Cost = 3;
        CastTime = 2f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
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

            List<Actor> allies = m_actor.GetActors(true);

            AudioController.Play("attackbuff02");

            // The caster is skipped, so it never receives these traits from its own skill; null
            // entries in the list are skipped as well.
            for (int a = 0; a < allies.Count; a++)
            {
                if (allies[a] == m_actor)
                    continue;

                if (allies[a] != null)
                {
                    // Both traits are given the same 8 s duration and value 100.
                    allies[a].AddOrUpdateTraits(TraitTypes.Steadfast, 8f, 100, false);
                    allies[a].AddOrUpdateTraits(TraitTypes.Teamworking, 8f, 100, false);

                    BattleManager.Instance.SteelHeartEffect(allies[a]);
                }
            }

            // Cleared so the buff is handed out once rather than on every update.
            m_actor.SkillRelease = false;
        }
    }
}
