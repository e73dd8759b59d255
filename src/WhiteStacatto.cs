/*
 * Defines an overdrive skill state that, 0.15 s after release, grants Aegis and Steadfast for 2
 * with 100 to every non-null actor that GetActors(true) returns, including the caster. Release
 * first unlocks an achievement when the caster is the ally leader in the Legate version. It then
 * plays the spell effect, a voice line for non-enemy casters, and the stacatto effect and sound.
 * The delayed step runs from a DOTween sequence held in SkillSequenceList until it finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WhiteStacatto : SkillReleaseState
{
    int m_upGauge = 0;
    int m_midGauge = 0;
    int m_downGauge = 0;
    public WhiteStacatto(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_WhiteStacatto";

        IsRechargingBP = false;
        Cost = 175;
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
            if ((m_actor == BattleManager.Instance.AllyLeader) && GeneralDataManager.Instance.Version == GameVersion.Legate)
            {
                //Kripple - unlocks an achievement for using White Staccato with Kripple in Legate version
                SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[41]);
            }

            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            // Only a non-enemy caster gets a voice line, chosen by version and language, and
            // clears isPlayerMagic; an enemy caster gets neither.
            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_whitestacatto_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_whitestacatto");
                    }
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_whitestacatto_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_whitestacatto");
                    }
                }

                BattleManager.Instance.isPlayerMagic = false;
            }

            // The visual effect and sound start at once, while the traits arrive 0.15 s later
            // through the sequence.
            BattleManager.Instance.WhiteStacattoEffect(m_actor);
            AudioController.Play("white_stacatto");
            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);


            skillDelaySequence.AppendInterval(0.15f);

            skillDelaySequence.AppendCallback(() =>
            {
                // The list is read when the callback fires rather than at release, so it holds the
                // actors present 0.15 s later, and the caster is not excluded.
                List<Actor> allies = m_actor.GetActors(true);

                for (int i = 0; i < allies.Count; i++)
                {
                    if (allies[i] != null)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Aegis, 2f, 100);
                        allies[i].AddOrUpdateTraits(TraitTypes.Steadfast, 2f, 100);
                    }
                }
                // The sequence is removed inside its own callback, so it stays in
                // SkillSequenceList only during the short wait.
                BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
            });

            skillDelaySequence.Play();
            // The flag is cleared once the sequence has started, so this block runs once per
            // raised flag.
            m_actor.SkillRelease = false;
        }
    }
}
