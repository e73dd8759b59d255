/*
 * Close-range skill that sets every enemy alight in one burst. After a 1.3 second delay, each
 * enemy in the snapshot taken at release takes one unit of Fireball damage and gains the Burn
 * trait unless it has Antiburn. ReleaseInitialize picks the base or plus variant, plays the charge
 * sound and starts the Skill2 animation, which returns the actor to Idle. Release fires once for
 * each time SkillRelease is set, and its sequence stays in SkillSequenceList for 3.3 seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ScorchedEarth : SkillReleaseState
{

    public ScorchedEarth(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_ScorchedEarth";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5.0f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        // Only a SuperAttackHitRequirement of exactly 7 selects the plus name and a 2.25
        // DeathblowRankModifier.
        if (BattleManager.Instance.SuperAttackHitRequirement == 7)
        {
            m_actor.DeathblowRankModifier = 2.25f;
            SkillName = "d_ScorchedEarth+";
        }

        AudioController.Play("scorched_charge");
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {

            // A copy is taken because the delayed callback empties it with RemoveAt; the list
            // returned by GetActors is left as it is.
            List<Actor> enemies = new List<Actor>(m_actor.GetActors(false));

            if(m_actor.BaseStats.CharacterType == CharacterTypes.WinchesterOrder)
            {
                m_actor.MotionModifier = 0.85f;
            }
            else
                if (m_actor.BaseStats.CharacterType == CharacterTypes.WinchesterChaos)
                {
                    m_actor.MotionModifier = 1.15f;
                }
                else
                {
                    m_actor.MotionModifier = 1;
                }

            m_actor.KnockbackModifier = 0;

            BattleManager.Instance.ScorchedEarthEffect(m_actor, false);
            AudioController.Play("scorched_fire");

            var scorchedEarthSeq = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(scorchedEarthSeq);

            scorchedEarthSeq.AppendInterval(1.3f);
            scorchedEarthSeq.AppendCallback(delegate
            {
                // Each pass handles the first entry and then removes it, so the loop ends once the
                // snapshot is empty. A null entry is skipped but still removed, which keeps the
                // loop moving.
                while(enemies.Count > 0)
                {
                    if (enemies[0] != null)
                    {
                        enemies[0].GetDamage(m_actor, 1, false, true, AttackType.Fireball);

                        if (!enemies[0].Traits.ContainsKey(TraitTypes.Antiburn))
                        {
                            enemies[0].AddOrUpdateTraits(TraitTypes.Burn, 5f, 100, true);
                        }
                    }

                    enemies.RemoveAt(0);
                }
            });

            scorchedEarthSeq.AppendInterval(2);
            scorchedEarthSeq.AppendCallback(delegate
            {
                BattleManager.Instance.SkillSequenceList.Remove(scorchedEarthSeq);
            });

            scorchedEarthSeq.Play();

            m_actor.SkillRelease = false;
        }
    }
}
