/*
 * Defines an overdrive skill state that strikes the actor from GetRearActor(false) with five quick
 * sword hits. On release it spawns the gash effect, points the camera at the target, and starts a
 * DOTween sequence registered in SkillSequenceList. The last hit adds Startled and removes
 * MagicBarrier. Voice lines chosen by version and language, plus an impact sound, play at once
 * while the sequence runs on.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SpectralGash : SkillReleaseState
{
    public SpectralGash(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_SpectralGash";

        IsRechargingBP = false;
        Cost = 110;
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
            // The target is picked once and read here for BackMultiplier, which scales the -50
            // camera offset. The later callbacks still check it for null because they run up to
            // 1.17 s afterwards.
            Actor m_enemyToHit = m_actor.GetRearActor(false);
            BattleManager.Instance.SpectralGashEffect(m_enemyToHit);
            AudioController.Play("spectralgash");
            CameraFocusOnActor.Instance.SetActor(m_enemyToHit, -50.0f * m_enemyToHit.BackMultiplier);

            // For this cast the animation speed is set to 0.7 and knockback to 0;
            // SpectralGashEnemy uses a MotionModifier of 1 instead.
            m_actor.MotionModifier = 0.7f;
            m_actor.KnockbackModifier = 0f;

            Sequence gashDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(gashDelay);

            // Hit times, with GetDamage's second argument in brackets: 0.77 s (0.2), 0.87 s (0.3),
            // 0.97 s (0.2), 1.07 s (0.3) and 1.17 s (0.2). Those values add up to 1.2.
            gashDelay.AppendInterval(0.77f);

            gashDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.2f, false, false, AttackType.Sword);

                }
            });

            gashDelay.AppendInterval(0.1f);

            gashDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.3f, false, false, AttackType.Sword);

                }
            });

            gashDelay.AppendInterval(0.1f);

            gashDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.2f, false, false, AttackType.Sword);

                }
            });

            gashDelay.AppendInterval(0.1f);

            gashDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.3f, false, false, AttackType.Sword);

                }
            });

            gashDelay.AppendInterval(0.1f);

            // Only this last hit passes true as the fourth GetDamage argument. It then applies
            // Startled for 3 with 100, strips MagicBarrier, and removes the sequence from
            // SkillSequenceList even if the target is null.
            gashDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.2f, false, true, AttackType.Sword);

                    m_enemyToHit.AddOrUpdateTraits(TraitTypes.Startled, 3.0f, 100);
                    m_enemyToHit.RemoveTraits(TraitTypes.MagicBarrier);
                }
                BattleManager.Instance.SkillSequenceList.Remove(gashDelay);
            });

            // The voice and impact sounds below play in this same frame, 0.77 s before the first
            // hit lands.
            gashDelay.Play();

            BattleManager.Instance.SpellActivateEffect(m_actor);

            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_spectralgash_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_spectralgash");
                    }    
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_spectralgash_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_spectralgash");
                    }
                }
            }

            AudioController.Play("impact");

            // The flag is cleared last, so this whole block runs once per raised flag.
            m_actor.SkillRelease = false;
        }
    }
}
