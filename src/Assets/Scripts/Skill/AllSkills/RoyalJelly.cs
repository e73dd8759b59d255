/*
 * Implements a heal whose effect depends on the caster's health at release. If HealthPercentage is
 * below 0.25, the caster sacrifices itself: each non-null actor from GetActors(true) gets 5% of
 * its own MaxHealth plus a Regen trait, and then the caster's Health is set to 0. Otherwise one
 * actor from GetRandomActor(true) gets 15% of its MaxHealth, along with a heal effect. Release
 * acts only on a frame where SkillRelease is true and clears that flag afterwards.
 */
using UnityEngine;
using DG.Tweening;

public class RoyalJelly : SkillReleaseState
{
    public RoyalJelly(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
      : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Royal_Jelly";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            AudioController.Play("generic_buff");
            // The threshold is checked before any healing happens, so the heal the caster gives
            // itself in the loop cannot move it out of this branch.
            if (m_actor.HealthPercentage < 0.25f)
            {
                var allyActors = m_actor.GetActors(true);
                AudioController.Play("heal01");
                for (int i = 0; i < allyActors.Count; i++)
                {
                    if (allyActors[i] != null)
                    {
                        // The cast truncates toward zero: a MaxHealth of 250 gives 12.5, which
                        // heals as 12.
                        allyActors[i].sb.HealAmount = (int)(allyActors[i].MaxHealth * 0.05f);
                        allyActors[i].Health += allyActors[i].sb.HealAmount;
                        allyActors[i].AddOrUpdateTraits(TraitTypes.Regen, 3, 100, true);
                    }
                }
                m_actor.Health = 0;
            }
            else
            {
                AudioController.Play("heal01");
                var actor = m_actor.GetRandomActor(true);
                if (actor != null)
                {
                    actor.sb.HealAmount = (int)(actor.MaxHealth * 0.15f);
                    actor.Health += actor.sb.HealAmount;
                    BattleManager.Instance.HealEffect(actor);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
}
