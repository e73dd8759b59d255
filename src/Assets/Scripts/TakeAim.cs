/*
 * Ranged skill that charges with a deathblow effect and a ripple sound, then on release fires a
 * single sniper01 projectile with the "stop" argument.
 */
using DG.Tweening;
using UnityEngine;

public class TakeAim : SkillReleaseState
{

    public TakeAim(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_Gale_Cutter";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3.0f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        // The flag is cleared before the charge effects start, so Release does nothing until
        // SkillRelease is set again after this initialization.
        m_actor.SkillRelease = false;

        BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
        AudioController.Play("ripple_charge");
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.color = new Color32(255, 128, 128, 128);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            // Unlike the other skills here, motion is fixed at 1, with no character-type variant
            // and no change to knockback.
            m_actor.MotionModifier = 1f;

            AudioController.Play("wyvernfang_throw");
            Debug.Log("release sniper arrow");
            BattleManager.NewProjectile(ProjectileType.sniper01, m_actor, "stop", 0, 0);

            m_actor.SkillRelease = false;
        }

    }
}
