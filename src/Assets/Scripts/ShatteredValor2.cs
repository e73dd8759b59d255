/*
 * Ranged variant whose release fires five shear01a projectiles at once, each given two random
 * values between -25 and 50. It uses no DOTween sequence, so nothing is added to
 * SkillSequenceList.
 */
using System;
using UnityEngine;

public class ShatteredValor2 : SkillReleaseState
{
    public ShatteredValor2(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_ShatteredValor";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 1.5f;

            // Each of the five calls draws fresh random values, so the projectiles need not share
            // the same pair.
            for (int i = 0; i < 5; i++)
            {
                BattleManager.NewProjectile(ProjectileType.shear01a, m_actor, "", UnityEngine.Random.Range(-25f, 50f), UnityEngine.Random.Range(-25f, 50f));
            }

            m_actor.SkillRelease = false;
        }
    }
}
