/*
 * Magic projectile that moves along m_speedDirection in the front direction. The x component of
 * m_speedDirection grows by 1450 per second, so a shot whose x starts negative first moves
 * backward and then turns forward.
 */
using DG.Tweening;
using UnityEngine;

public class Magic01b : Projectile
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
        // This step is scaled by deltaTime and TimeScale, so the turn takes the same game time at
        // any frame rate.
        m_speedDirection.x += 1450f* BattleManager.TimeScale* Time.deltaTime;
    }

}
