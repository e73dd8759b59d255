/*
 * Shields the caster's team. After the Skill1 animation raises SkillRelease, every other non-null
 * ally gets the Shield trait for 10 s at value 100. The caster shows a red afterimage while
 * casting. The shield sound plays once per release.
 */
using System.Collections.Generic;
using UnityEngine;

public class TarquiniusShield : SkillReleaseState
{
    public TarquiniusShield(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Tarquinius_Shield";

        IsRechargingBP = false;
        Cost = 10;
        CastTime = 3f;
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

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            List<Actor> allies = m_actor.GetActors(true);

            AudioController.Play("shield01");

            // The caster is excluded, so the shield goes only to its allies; null entries are
            // skipped.
            for (int a = 0; a < allies.Count; a++)
            {
                if (allies[a] == m_actor)
                    continue;

                if (allies[a] != null)
                {
                    allies[a].AddOrUpdateTraits(TraitTypes.Shield, 10f, 100, true);
                }
            }

            // Cleared so the shield is applied once rather than every update.
            m_actor.SkillRelease = false;
        }
    }
}
