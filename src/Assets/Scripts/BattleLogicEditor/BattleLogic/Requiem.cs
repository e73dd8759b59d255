/*
 * Revives fallen allies and charges living ones in one release, leaving out the caster.
 * ReleaseInitialize plays Skill1 and returns to Idle when the animation ends, and Release acts
 * once per raised SkillRelease flag. An ally counts as fallen when its CurrentState is the
 * instance stored under StateTypes.Die.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Elysia Skill - Warrior's Dirge
/// Requiem inherits from SkillReleaseState and manages the behaviour of Requiem state in the battle logic.
/// </summary>
public class Requiem : SkillReleaseState
{
    #region BuildUp Phase
    public Requiem(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Warriors_Dirge";
        IsRechargingBP = false;
        Cost = 150;
        CastTime = 5;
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
            AudioController.Play("resurrection01");
            BattleManager.Instance.ResurrectEffect(m_actor);
            for (int i = 0; i < allyList.Count; i++)
            {
                // The caster is skipped, so it neither revives itself nor receives Charged.
                if (allyList[i] == m_actor)
                {
                    continue;
                }
                // Compares by reference against the ally's own Die state object; any other state
                // takes the Charged branch.
                if (allyList[i].CurrentState == allyList[i].States[StateTypes.Die])
                {
                    if (allyList[i] != null)
                    {
                        BattleManager.Instance.HealEffect2(allyList[i], new Vector3(0f, 0f, 0f));
                        // The timer is zeroed and IsReviving raised before Revive(true) is called,
                        // so the revive starts from a fresh timer.
                        allyList[i].ReviveTimer = 0f;
                        allyList[i].IsReviving = true;
                        allyList[i].Revive(true);
                    }
                }
                else if (allyList[i] != null)
                {
                    BattleManager.Instance.UseDeathblowEffect(allyList[i], Vector3.zero);
                    // Living allies get a deathblow effect and Charged with the -2f value instead
                    // of a revive.
                    allyList[i].AddOrUpdateTraits(TraitTypes.Charged, -2f, 100, true);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
