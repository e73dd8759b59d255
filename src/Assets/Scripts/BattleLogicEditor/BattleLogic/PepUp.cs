/*
 * Trades part of the caster's own health for a full heal of every other ally. ReleaseInitialize
 * plays Skill1 and returns to Idle when the animation ends. Release acts once per raised
 * SkillRelease flag and clears it afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Elysia Skill - Pep Up
/// PepUp inherits from SkillReleaseState and manages the behaviour of PepUp state in the battle logic.
/// </summary>
public class PepUp : SkillReleaseState
{
    #region BuildUp Phase
    public PepUp(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Pep_Up";
        IsRechargingBP = false;
        Cost = 150;
        CastTime = 4;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle, new object[0]);
        });
    }
    #endregion BuildUp Phase

    #region Release Phase
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            List<Actor> allyList = m_actor.GetActors(true);
            AudioController.Play("heal01");
            for (int i = 0; i < allyList.Count; i++)
            {
                // The caster is matched by reference and is the only actor that pays health; every
                // other non-null ally takes the heal branch.
                if (allyList[i] == m_actor)
                {
                    BattleManager.Instance.GateToElysiaSelfEffect(m_actor);
                    // Cost is 15% of maximum health truncated to int, e.g. MaxHealth 250 gives 37.
                    // It is stored on sb before being subtracted from Health.
                    m_actor.sb.DamageAmount = (int)(m_actor.MaxHealth * 0.15f);
                    m_actor.Health -= m_actor.sb.DamageAmount;
                }
                else if (allyList[i] != null)
                {
                    // The heal equals the ally's whole MaxHealth, e.g. 40 of 200 becomes 240
                    // before whatever limits the Health setter applies.
                    allyList[i].sb.HealAmount = allyList[i].MaxHealth;
                    allyList[i].Health += allyList[i].sb.HealAmount;
                    BattleManager.Instance.FullHealEffect(allyList[i], Vector3.zero);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
