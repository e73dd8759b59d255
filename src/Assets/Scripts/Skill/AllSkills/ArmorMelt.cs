/*
 * Coats the allied actors. On release it plays the coat effect on each non-null entry of
 * GetActors(true) and gives that actor CoatOffguard for 10 at a certain roll, then clears the flag
 * so this runs once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmorMelt : SkillReleaseState
{
    public ArmorMelt(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Acidic_Slime";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1.5f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate ()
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
            AudioController.Play("spell_charge01");

            List<Actor> scope = m_actor.GetActors(true);

            AudioController.Play("generic_buff");
            for (int i = 0; i < scope.Count; i++)
            {
                if (scope[i] != null)
                {
                    BattleManager.Instance.CoatSlowEffect(scope[i]);
                    // CoatOffguard is outside the Reversal pairs and the immunity checks, so only
                    // an existing entry at -1 or -3 keeps it from being set to 10.
                    scope[i].AddOrUpdateTraits(TraitTypes.CoatOffguard, 10, 100);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
}
