/*
 * Overdrive skill state that waits for the release flag, then plays a voice line and launches the
 * three cassandra01 projectiles (a, b and c) from the caster in one tick before clearing the flag.
 * The Skill1 animation started in ReleaseInitialize returns the caster to Idle.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CassandrasCoil : SkillReleaseState
{
    public CassandrasCoil(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = new StateInitializerDelegate(ReleaseInitialize);
        State = Release;
        SkillName = "d_CassandrasCoil";
        IsRechargingBP = false;
        Cost = 75;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 1f;
            BattleManager.Instance.SpellActivateEffect(m_actor);

            // The voice is chosen in order. A non-enemy caster in Princess gets the princess line
            // and a non-enemy caster in Legate gets the legate line. Otherwise, only in Legate, a
            // caster whose CharacterType is PrincessBOSS also gets the princess line; any other
            // enemy stays silent. Each case picks the _JP clip when IsJapaneseVoice is set.
            if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Princess)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("princess_cassandrascoil_JP");
                }
                else
                {
                    AudioController.Play("princess_cassandrascoil");
                }
            }
            else if (!m_actor.IsEnemy && GeneralDataManager.Instance.Version == GameVersion.Legate)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("legate_cassandrascoil_JP");
                }
                else
                {
                    AudioController.Play("legate_cassandrascoil");
                }
            }
            else if (GeneralDataManager.Instance.Version == GameVersion.Legate
                && m_actor.BaseStats.CharacterType == CharacterTypes.PrincessBOSS)
            {
                if (GeneralDataManager.IsJapaneseVoice)
                {
                    AudioController.Play("princess_cassandrascoil_JP");
                }
                else
                {
                    AudioController.Play("princess_cassandrascoil");
                }
            }

            AudioController.Play("magicimpact");
            // All three projectiles are spawned in the same frame, with no delay between them.
            BattleManager.NewProjectile(ProjectileType.cassandra01a, m_actor);
            BattleManager.NewProjectile(ProjectileType.cassandra01b, m_actor); 
            BattleManager.NewProjectile(ProjectileType.cassandra01c, m_actor);
            m_actor.SkillRelease = false;
        }
    }
}
