/*
 * Implements a delayed dark strike whose damage is then shared out as healing. ReleaseInitialize
 * starts the Skill1 animation, which returns the actor to Idle when it completes, and turns on red
 * ghosting. Release does nothing until m_actor.SkillRelease is set, then fires once and clears the
 * flag. The strike and the heal run from one DOTween sequence at 1 s and 1.65 s, and they pass the
 * damage value between them through the damageAmount field.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Retribution : SkillReleaseState
{
    public Retribution(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Tiggans_Mercy";
        IsRechargingBP = false;
        Cost = 0;
        CastTime = 4;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    /// <summary>
    /// Holds the damage returned by the strike for the heal step, which runs 0.65 s later. It is
    /// written only when an enemy was found.
    /// </summary>
    private int damageAmount;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            m_actor.MotionModifier = 3;
            // The target is picked now, before the delay, so the effect, the sound and the later
            // damage all use the same actor. It may be null, and each use checks for that.
            Actor enemyToDamage = m_actor.GetRandomActor(false);
            if (enemyToDamage != null)
            {
                AudioController.Play("retribution");
                BattleManager.Instance.PiercingLightEffect(enemyToDamage);
            }

            Sequence damageDelay = DOTween.Sequence();
            // The sequence stays in SkillSequenceList from here until the damage callback removes
            // it.
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            damageDelay.AppendInterval(1f);
            damageDelay.AppendCallback(delegate ()
            {
                // Unblockable is added right before GetDamage, so it is in place when this hit is
                // dealt.
                m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false);
                if (enemyToDamage != null)
                {
                    damageAmount = enemyToDamage.GetDamage(m_actor, 1.5f, false, true, AttackType.Dark, true);
                }
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });

            damageDelay.AppendInterval(0.65f);
            damageDelay.AppendCallback(delegate ()
            {
                var allyActors = m_actor.GetActors(true);
                for (int i = 0; i < allyActors.Count; i++)
                {
                    if (allyActors[i] != null)
                    {
                        // Integer division splits the damage evenly and drops the remainder: 100
                        // damage across 3 actors heals each one by 33. An empty list skips the
                        // loop, so Count is never zero at this point.
                        allyActors[i].sb.HealAmount = Mathf.FloorToInt(damageAmount / allyActors.Count);
                        allyActors[i].Health += allyActors[i].sb.HealAmount;
                    }
                }
            });
            damageDelay.Play();
            m_actor.SkillRelease = false;
        }
    }
}
