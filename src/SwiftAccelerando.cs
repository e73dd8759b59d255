/*
 * Defines an overdrive skill state that hastes every non-null actor that GetActors(true) returns.
 * On release it plays sounds and shows HasteEffect on each of those actors at once. After 2.5
 * seconds a DOTween callback gives each of them the Haste and CriticalAmp traits for 10 with 100.
 * The actor list is captured at release, so the delayed traits go to that same list.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SwiftAccelerando : SkillReleaseState
{
    int m_upGauge = 0;
    int m_midGauge = 0;
    int m_downGauge = 0;
    public SwiftAccelerando(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_SwiftAccelerando";

        IsRechargingBP = false;
        Cost = 85;
        CastTime = 0f;

        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1,
            delegate
            {
                m_actor.SetState(StateTypes.Idle);
            }
        );
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            // A non-enemy caster gets a voice line chosen by game version and voice language, and
            // isPlayerMagic is set to false. An enemy caster skips both.
            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_swiftaccelerando_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_swiftaccelerando");
                    }    
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_swiftaccelerando_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_swiftaccelerando");
                    }
                }
                
                BattleManager.Instance.isPlayerMagic = false;
            }

            AudioController.Play("spell_charge01");
            // The list is fetched once and captured by the callback below, so an actor that
            // appears during the 2.5 s wait gets neither the effect nor the traits. Entries that
            // are null when the callback runs are skipped.
            List<Actor> allies = m_actor.GetActors(true);

            for (int i = 0; i < allies.Count; i++)
            {
                if (allies[i] != null)
                {
                    BattleManager.Instance.HasteEffect(allies[i]);
                }
            }

            AudioController.Play("swift_accelerando");

            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);

            // The traits land 2.5 s after the visual HasteEffect, not at the same moment.
            skillDelaySequence.AppendInterval(2.5f);

            skillDelaySequence.AppendCallback(() =>
            {
                for (int i = 0; i < allies.Count; i++)
                {
                    if (allies[i] != null)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Haste, 10f, 100);
                        allies[i].AddOrUpdateTraits(TraitTypes.CriticalAmp, 10f, 100);
                    }
                }
                // The sequence is removed inside the callback, so it stays listed for the whole
                // 2.5 s wait.
                BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
            });

            skillDelaySequence.Play();
            m_actor.SkillRelease = false;
        }
    }
}
