/*
 * Overdrive skill state that strikes one actor picked by the caster's GetRandomActor(false) with a
 * delayed lightning hit. On release it sets the motion and knockback modifiers, voices the cast,
 * picks the target and shows the spear effect on it straight away. A DOTween sequence registered
 * in SkillSequenceList deals the damage one second later and then removes itself. The Skill3
 * animation started in ReleaseInitialize returns the caster to Idle.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DafyddsSpear : SkillReleaseState
{
    public DafyddsSpear(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = new StateInitializerDelegate(ReleaseInitialize);
        State = Release;
        SkillName = "d_DafyddsSpear";
        IsRechargingBP = false;
        Cost = 90;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 0.35f;
            m_actor.KnockbackModifier = 50f;
            BattleManager.Instance.SpellActivateEffect(m_actor);

            AudioController.Play("spell_charge01");
            
            // Non-enemy casters get the voice for the current version. Failing that, any caster
            // whose CharacterType is LegateBOSS gets the legate line, whatever the version.
            if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Legate)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("legate_dafyddsspear_JP");
                }
                else
                {
                    AudioController.Play("legate_dafyddsspear");
                }
            }
            else if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Princess)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("princess_dafyddsspear_JP");
                }
                else
                {
                    AudioController.Play("princess_dafyddsspear");
                }
            }
            else if(m_actor.BaseStats.CharacterType == CharacterTypes.LegateBOSS)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("legate_dafyddsspear_JP");
                }
                else
                {
                    AudioController.Play("legate_dafyddsspear");
                }
            }
            AudioController.Play("daffyds_spear");

            Sequence animeDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(animeDelay);

            // The target is fixed here, before the delay. If none is returned, no effect is shown
            // and the delayed callback only unregisters the sequence.
            Actor enemyToHit = m_actor.GetRandomActor(false);

            AudioController.Play("darkmagic");
            if (enemyToHit != null)
            {
                BattleManager.Instance.DaffydSpearEffect(enemyToHit);
            }

            animeDelay.AppendInterval(1f).AppendCallback(delegate
            {
                if (enemyToHit != null)
                {
                    // A target carrying Defenseless takes 1.15× damage, with knockback raised from
                    // the 50 set above to 200 and an extra-damage text shown. Any other target
                    // takes 1× damage at knockback 50. MagicBarrier is removed afterwards in both
                    // cases.
                    if (enemyToHit.Traits.ContainsKey(TraitTypes.Defenseless))
                    { 
                        m_actor.KnockbackModifier = 200f;
                        enemyToHit.sb.ShowText("h_extraDamage", Color.yellow, 1f);
                        enemyToHit.GetDamage(m_actor, 1.15f, false, true, AttackType.Lightning);
                    }
                    else
                    {
                        enemyToHit.GetDamage(m_actor, 1f, false, true, AttackType.Lightning);
                    }
                    enemyToHit.RemoveTraits(TraitTypes.MagicBarrier);
                }
                BattleManager.Instance.SkillSequenceList.Remove(animeDelay);
            }).Play();

            m_actor.SkillRelease = false;
        }
    }
}
