/*
 * Casts a delayed protective spell that gives every actor on the caster's side Aegis and
 * Steadfast. ReleaseInitialize plays Skill1 and returns to Idle when it finishes. Release runs
 * once per raised SkillRelease flag, plays the cast effects at once and queues the traits 0.15
 * seconds later on a DOTween sequence. The sequence stays in BattleManager.SkillSequenceList until
 * its own callback removes it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// WhiteStacattoEnemy inherits from SkillReleaseState and manages the behaviour of WhiteStacattoEnemy state in the battle logic.
/// </summary>
public class WhiteStacattoEnemy : SkillReleaseState
{
    private int m_upGauge = 0;

    private int m_midGauge = 0;

    private int m_downGauge = 0;

    #region BuildUp Phase
    public WhiteStacattoEnemy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_WhiteStacatto";
        IsRechargingBP = false;
        Cost = 100;
        CastTime = 2.5f;
        IsCloseRange = false;
        IsOverdrive = true;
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
            AudioController.Play("spell_charge01");
            // Only a non-enemy caster under the Legate game version plays the extra sound and sets
            // isPlayerMagic to false.
            if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Legate)
            {
                AudioController.Play("legate_whitestacatto");
                BattleManager.Instance.isPlayerMagic = false;
            }
            BattleManager.Instance.WhiteStacattoEffect(m_actor, true);
            AudioController.Play("white_stacatto");
            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);
            skillDelaySequence.AppendInterval(0.15f);
            skillDelaySequence.AppendCallback(() =>
            {
                // The ally list is fetched when the callback runs, not at release, so changes to
                // the side during the 0.15 second delay are reflected.
                List<Actor> allyList = m_actor.GetActors(true);
                for (int i = 0; i < allyList.Count; i++)
                {
                    if (allyList[i] != null)
                    {
                        // Both traits use 3f, shorter than the 10f most other skills here pass.
                        allyList[i].AddOrUpdateTraits(TraitTypes.Aegis, 3f, 100, true);
                        allyList[i].AddOrUpdateTraits(TraitTypes.Steadfast, 3f, 100, true);
                    }
                }
                // Removing the sequence here keeps it in the list for exactly the 0.15 seconds
                // before the traits land.
                BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
            }
            );
            skillDelaySequence.Play();
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
