/*
 * Magic projectile that moves along m_speedDirection in the front direction. It rises at 75 per
 * second while the x component is negative and sinks at 75 per second once x reaches zero or more.
 */
using DG.Tweening;
using UnityEngine;

public class Magic01c : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = -600f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 0.25f;
        KnockbackModifier = 100f;
        IsBlast = false;
        AttackType = AttackType.Magic;

    }

    protected override void UpdatePosition()
    {
        transform.position += m_speedDirection * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;

        // The sign of x is checked before the increment below, so the frame in which x crosses
        // zero still rises.
        if (m_speedDirection.x < 0)
        {
            transform.position += new Vector3(0f, 75f, 0f) * BattleManager.TimeScale * Time.deltaTime;
        }
        else
        {
            transform.position += new Vector3(0f, -75f, 0f)* BattleManager.TimeScale * Time.deltaTime;
        }
        // This step is scaled by TimeScale but not by deltaTime, so x grows by 30 each frame. At
        // 60 frames per second that is 1800 per second, so the turn comes sooner at higher frame
        // rates.
        m_speedDirection.x += 30f * BattleManager.TimeScale;

    }

}
