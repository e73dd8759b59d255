/*
 * Area skill that plays the Skill1 clip and, on release, damages every enemy captured at that
 * moment in three elemental waves of lightning, ice and fire. The waves run inside one DOTween
 * sequence that stays in BattleManager.SkillSequenceList until the last wave removes it. The
 * visual effect, sound and camera shake start at once; only the damage waits on the sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TyrEternal : SkillReleaseState
{
    public TyrEternal(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Tyr_Eternal";
        IsRechargingBP = false;
        Cost = 5;
        CastTime = 3f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            m_actor.MotionModifier = 1f;
            m_actor.KnockbackModifier = 100f;

            // Get every enemy currently on battle
            var enemies = m_actor.GetActors(false);

            // The effect and sound play immediately, while the enemies list above is the snapshot
            // that all three delayed waves reuse.
            BattleManager.Instance.TyrEternalEffect(m_actor, false);
            AudioController.Play("nebula");

            DG.Tweening.Sequence damageDelay = DG.Tweening.DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            // Intervals add up: the lightning wave lands at 0.5 seconds, the ice wave at 0.5 + 1.6
            // = 2.1, and the fire wave at 2.1 + 1.2 = 3.3.
            damageDelay.AppendInterval(0.5f);

            damageDelay.AppendCallback(() =>
            {
                // Damage every enemy after certain delay
                for (int j = 0; j < enemies.Count; j++)
                {
                    Actor enemy = enemies[j];
                    if (enemy != null)
                    {
                        // The multipliers are 0.5, 0.5 and 0.75, which sum to 1.75 for an enemy
                        // still in the list for all three waves; null entries are skipped in each
                        // wave.
                        enemy.GetDamage(m_actor, 0.5f, false, true, AttackType.Lightning, true);
                    }
                }
            });

            damageDelay.AppendInterval(1.6f);
            damageDelay.AppendCallback(() =>
            {
                // Damage every enemy after certain delay
                for (int j = 0; j < enemies.Count; j++)
                {
                    Actor enemy = enemies[j];
                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.5f, false, true, AttackType.Ice, true);
                    }
                }
            });

            damageDelay.AppendInterval(1.2f);
            damageDelay.AppendCallback(() =>
            {
                // Damage every enemy after certain delay
                for (int j = 0; j < enemies.Count; j++)
                {
                    Actor enemy = enemies[j];
                    if (enemy != null)
                    {
                        enemy.GetDamage(m_actor, 0.75f, false, true, AttackType.Fireball, true);
                    }
                }

                // The removal sits in the final callback, so the list entry lasts through all
                // three waves.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });

            damageDelay.Play();

            // The shake starts together with the effect, not with the first damage wave.
            CameraShake.instance.ForceShake(1f, 3);
            // Cleared so the sequence is built only once per release.
            m_actor.SkillRelease = false;
        }
    }
}
