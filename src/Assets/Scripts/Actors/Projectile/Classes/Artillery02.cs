/*
 * Heavy cannon shell with base speed 6, motion 1.2 and knockback 400; its flight is left to the
 * base class.
 */
using UnityEngine;

public class Artillery02 : Projectile
{
    public Artillery02()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 6;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 1.2f;
        this.KnockbackModifier = 400f;
        this.IsBlast = false;
        this.AttackType = AttackType.Cannon;

    }

}
