/*
 * Cannon shell with base speed 15, motion 0.9 and knockback 200, moved by the base class.
 */
using UnityEngine;

public class Artillery03: Projectile
{
    public Artillery03()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 15;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 0.9f;
        this.KnockbackModifier = 200f;
        this.IsBlast = false;
        this.AttackType = AttackType.Cannon;
    }

}
