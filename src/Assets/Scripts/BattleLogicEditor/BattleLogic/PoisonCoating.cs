/*
 * Defines a skill state that, once the actor's release flag is set, plays cast effects and sounds
 * and then applies the Coatvenom trait to every non-null actor returned by GetActors(true). The
 * constructor wires ReleaseInitialize as the state's initializer and Release as its update
 * handler. The initializer starts the Skill3 animation, and when that animation ends the actor
 * goes back to Idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// PoisonCoating inherits from SkillReleaseState and manages the behaviour of PoisonCoating state in the battle logic.
/// </summary>
public class PoisonCoating : SkillReleaseState
{
    #region BuildUp Phase
    public PoisonCoating(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Toxic_Spores";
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
            AudioController.Play("spell_charge01");
            List<Actor> allyList = m_actor.GetActors(true);
            AudioController.Play("generic_buff");
            for (int i = 0; i < allyList.Count; i++)
            {
                if (allyList[i] != null)
                {
                    BattleManager.Instance.CoatVenomEffect(allyList[i]);
                    allyList[i].AddOrUpdateTraits(TraitTypes.Coatvenom, 10f, 100, true);
                }
            }
            // Clearing the flag makes this branch run once per release; without it, each later
            // Release call would apply the trait to the allies again.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
