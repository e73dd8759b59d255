/*
 * Defines an overdrive skill state that plays voice lines chosen by game version and voice
 * language once the actor's SkillRelease flag is raised, then runs a timed DOTween sequence. The
 * sequence first takes a fifth of current Health from each actor that GetActors(true) returns and
 * puts a magic circle on each one. It then points the camera at the actor from
 * GetFrontmostActor(false) and hits that actor five times. The sequence stays in SkillSequenceList
 * until its last step. The constructor hands ReleaseInitialize and Release to the base state, and
 * the animation callback in ReleaseInitialize returns the actor to Idle.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PsycheDevourer : SkillReleaseState
{
    /// <summary>
    /// Hands both handlers to the base state and sets the price of the overdrive: Cost 120, a
    /// CastTime of 3 seconds, and IsRechargingBP off.
    /// </summary>
    public PsycheDevourer(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_PsycheDevourer";

        IsRechargingBP = false;
        Cost = 120;
        CastTime = 3.0f;

        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        // BasicInitialize runs before the animation is set, so the base setup from Parameters is
        // done first. When the unlooped Skill3 animation ends, its callback sets the actor to
        // Idle, which moves it out of this state.
        BasicInitialize(Parameters);

        //set skill animation
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, 
            delegate 
            { 
                m_actor.SetState(StateTypes.Idle); 
            }
        );
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        // Release receives deltaTime but never uses it. The body runs only while SkillRelease is
        // true and clears the flag at the end, so one raised flag gives exactly one cast.
        if (m_actor.SkillRelease)
        {
            if ((m_actor == BattleManager.Instance.AllyLeader) && GeneralDataManager.Instance.Version == GameVersion.Legate)
            {
                //Euon - unlocks an achievement for using Time of Devour with Euon in Legate version
                SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[42]);
            }

            BattleManager.Instance.SpellActivateEffect(m_actor);

            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_psychedevourer_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_psychedevourer");
                    }    
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_psychedevourer_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_psychedevourer");
                    }

                }
            }

            // The target is chosen once, at release. Each later callback checks it for null
            // because the captured reference is used up to 2.2 s later.
            Actor m_enemyToHit = m_actor.GetFrontmostActor(false); //get frontmost actor
            m_actor.MotionModifier = 2.0f; //speed up the animation

            Sequence animeDelay = DOTween.Sequence();
            // The sequence is registered before Play so BattleManager can see the skill is
            // running, and the final callback removes it.
            BattleManager.Instance.SkillSequenceList.Add(animeDelay);

            // Runs at time 0. Each non-null actor that is not of the SkeletonMeleeBoss type loses
            // 20% of its current Health, rounded by Mathf.RoundToInt. For example, Health 137
            // gives 27.4 and a loss of 27, and Health 4 gives 0.8 and a loss of 1. The
            // psyche_charge sound sits outside the if, so it plays once for every list entry, null
            // or not.
            animeDelay.AppendCallback(() =>
            {
                List<Actor> EnemyActors = m_actor.GetActors(true); //get all allies


                foreach (Actor e in EnemyActors)
                {
                    if (e != null && e.BaseStats.CharacterType != CharacterTypes.SkeletonMeleeBoss) //wheelchair skeleton does not step on magic circles
                    {
                        int damage = Mathf.RoundToInt(e.Health * 0.2f);
                        e.isDOT = true;
                        e.Health -= damage;
                        e.sb.ShowText(damage.ToString(), Color.red, 1.0f); //set damage text popup
                        BattleManager.Instance.PsycheDevourerDebuffEffect(e); //Also creating PsycheDevourer magic circles
                    }

                    AudioController.Play("psyche_charge");
                }
            });

            // Timeline: the camera focus and the background circle happen at 0.5 s, then hits land
            // at 1.0, 1.3, 1.6, 1.9 and 2.2 s. Each hit calls GetDamage with 0.5 as its second
            // argument.
            animeDelay.AppendInterval(0.5f);

            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    CameraFocusOnActor.Instance.SetActor(m_enemyToHit, -50.0f);
                    BattleManager.Instance.PsycheDevourerDamageEffect(m_enemyToHit); //magic circle effect that grows in the background
                }
            });

            animeDelay.AppendInterval(0.5f);  //pauses

            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.5f, false, true, AttackType.Psyche);


                }

            });

            animeDelay.AppendInterval(0.3f);

            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.5f, false, true, AttackType.Psyche);


                }

            });

            animeDelay.AppendInterval(0.3f);

            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.5f, false, true, AttackType.Psyche);


                }

            });

            animeDelay.AppendInterval(0.3f);

            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.5f, false, true, AttackType.Psyche);


                }

            });

            animeDelay.AppendInterval(0.3f);

            // The fifth hit also strips MagicBarrier. The sequence is removed from
            // SkillSequenceList whether or not the target still exists.
            animeDelay.AppendCallback(() =>
            {
                if (m_enemyToHit != null)
                {
                    m_enemyToHit.GetDamage(m_actor, 0.5f, false, true, AttackType.Psyche);
                    m_enemyToHit.RemoveTraits(TraitTypes.MagicBarrier);

                }
                BattleManager.Instance.SkillSequenceList.Remove(animeDelay);
            });


            animeDelay.Play();
            // The flag is cleared right after the sequence starts, not when it ends, so Release
            // does not start a second sequence while hits are still pending.
            m_actor.SkillRelease = false;
        }
    }
}
