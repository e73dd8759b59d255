/*
 * Defines an overdrive skill state that acts 0.15 s after release on every other non-null actor
 * from GetActors(true). It refills their ATB and grants Steadfast, and when the caster is an enemy
 * it also makes each of them charge a follow-up action. Before that, the caster plays voice lines
 * chosen by version, language and character type, followed by the courage effect, and a DOTween
 * sequence held in SkillSequenceList runs the delayed step. When the caster is an enemy, each
 * other actor is pushed into Preparation with an AfterChargeState that depends on the caster's
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TarquiniusCourage : SkillReleaseState
{
    public TarquiniusCourage(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_TarquiniusCourage";

        IsRechargingBP = false;
        Cost = 160;
        CastTime = 1.5f;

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
            AudioController.Play("spell_charge01");
            // A player-side caster gets a voice line by version and language and clears
            // isPlayerMagic. An enemy caster plays the Princess voice only if it is a PrincessBOSS
            // in the Legate version, and is silent otherwise.
            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_tarquiniuscourage_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_tarquiniuscourage");
                    }

                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_tarquiniuscourage_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_tarquiniuscourage");
                    }
                }

                BattleManager.Instance.isPlayerMagic = false;

            }
            else if (GeneralDataManager.Instance.Version == GameVersion.Legate && m_actor.BaseStats.CharacterType == CharacterTypes.PrincessBOSS)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("princess_tarquiniuscourage_JP");
                }
                else
                {
                    AudioController.Play("princess_tarquiniuscourage");
                }
            }

            BattleManager.Instance.TarquiniusCourageEffect(m_actor);
            AudioController.Play("tarquiniuscourage01");
            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);

            skillDelaySequence.AppendInterval(0.15f);

            skillDelaySequence.AppendCallback(() =>
            {
                // The list is fetched when the callback fires, so it reflects the actors present
                // at 0.15 s, not at release.
                List<Actor> enemies = m_actor.GetActors(true);

                for (int i = 0; i < enemies.Count; i++)
                {
                    // The caster is skipped by reference, so it gets no ATB refill or Steadfast
                    // and is not sent into Preparation below.
                    if (enemies[i] == m_actor)
                    {
                        continue;
                    }

                    if (enemies[i] != null)
                    {
                        enemies[i].sb.ShowText("h_fullAP", Color.yellow, 1f);
                        // The value is assigned, not added, so each other actor ends at 300
                        // whatever it had before. Steadfast follows for 8 with 100.
                        enemies[i].CurrentATBPercentage = 300.0f;
                        enemies[i].AddOrUpdateTraits(TraitTypes.Steadfast, 8f, 100);
                    }
                }

                if (m_actor.IsEnemy)
                {
                    // A PrincessBOSS caster sends every other actor into Preparation with
                    // LinkAttack queued after the charge. Each States[Preparation] entry must be a
                    // ChargeState, because the as-cast yields null otherwise and the assignment
                    // would throw.
                    if (m_actor.BaseStats.CharacterType == CharacterTypes.PrincessBOSS)
                    {
                        for (int i = 0; i < enemies.Count; i++)
                        {
                            if (m_actor != enemies[i] && enemies[i] != null)
                            {
                                AudioController.Play("link01");
                                BattleManager.Instance.SpellActivateEffect(enemies[i]);
                                (enemies[i].States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.LinkAttack;
									enemies[i].SetState(StateTypes.Preparation);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < enemies.Count; i++)
                        {
                            if (m_actor != enemies[i] && enemies[i] != null)
                            {
                                AudioController.Play("link01");
                                BattleManager.Instance.SpellActivateEffect(enemies[i]);

                                // Random.Range with int arguments excludes the upper bound, so
                                // chance runs from 0 to 99. Values 67 to 99 (33 values) queue
                                // Attack, 34 to 66 (33 values) queue Combo, and 0 to 33 (34
                                // values) queue Finisher. For example, 50 gives Combo and 33 gives
                                // Finisher.
                                int chance = Random.Range(0, 100);

                                if (chance > 66)
                                {
                                    (enemies[i].States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Attack;
                                    enemies[i].SetState(StateTypes.Preparation);
                                }
                                else if (chance > 33)
                                {
                                    (enemies[i].States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Combo;
                                    enemies[i].SetState(StateTypes.Preparation);
                                }
                                else
                                {
                                    (enemies[i].States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Finisher;
                                    enemies[i].SetState(StateTypes.Preparation);
                                }
                            }
                        }
                    }
                }


                // The sequence is removed only after every other actor has been processed.
                BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
            });

            skillDelaySequence.Play();
            // The flag is cleared right after the sequence starts, so Release does not queue a
            // second sequence during the 0.15 s wait.
            m_actor.SkillRelease = false;
        }
    }
}
