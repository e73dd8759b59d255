/*
 * Makes the caster strike with heavy knockback and then coats it in several defensive traits, all
 * in one release. ReleaseInitialize tints the ghosting effect red before enabling it, plays Skill1
 * and returns to Idle when the animation ends. Release acts once per raised SkillRelease flag.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Rampage inherits from SkillReleaseState and manages the behaviour of Rampage state in the battle logic.
/// </summary>
public class Rampage : SkillReleaseState
{

    #region BuildUp Phase
    public Rampage(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Rampage";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1;
        IsCloseRange = true;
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

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }
    #endregion BuildUp Phase

    #region Release Phase
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            AudioController.Play("rampage_impact");
            BattleManager.Instance.SpellActivateEffect(m_actor);
            // RankSwitcher and the motion and knockback modifiers are set before DamageEnemy, so
            // they are already in place when the strike runs.
            m_actor.AddOrUpdateTraits(TraitTypes.RankSwitcher, -1f, 100, false);
            m_actor.MotionModifier = 0.5f;
            m_actor.KnockbackModifier = 700f;
            m_actor.DamageEnemy(TraitTypes.None, 0, 1, false, false, AttackType.None, string.Empty, false);
            BattleManager.Instance.StompEffect(m_actor);
            // Random.Range with float bounds returns a value from 10 to 20, e.g. 14.3, so the
            // Armored value differs on each cast.
            float randomTime = UnityEngine.Random.Range(10f, 20f);
            m_actor.AddOrUpdateTraits(TraitTypes.Armored, randomTime, 100, false);
            // The four coat traits share the fixed -2f value and all pass false as the last
            // argument, unlike the true used by most other skills here.
            m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2f, 100, false);
            m_actor.AddOrUpdateTraits(TraitTypes.Coatweak, -2f, 100, false);
            m_actor.AddOrUpdateTraits(TraitTypes.CoatOffguard, -2f, 100, false);
            m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2f, 100, false);
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
