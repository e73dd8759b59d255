/*
 * Blast projectile of magic type that moves along m_speedDirection in the front direction. The x
 * component of m_speedDirection grows by 15 for every frame.
 */
using DG.Tweening;
using UnityEngine;

public class Magic04 : Projectile
{
    
    
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 300f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 0.9f;
        KnockbackModifier = 200f;
        IsBlast = true;
        AttackType = AttackType.Magic;

    }

    protected override void UpdatePosition()
    {

        transform.position += m_speedDirection * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        // This step is scaled by TimeScale but not by deltaTime, so at 60 fps x grows by 900 per
        // second, and by less at lower frame rates.
        m_speedDirection.x += 15f* BattleManager.TimeScale;
    }
}
