using UnityEngine;

public class Whirlwind01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        // The lowest DEFAULT_SPEED of these projectiles.
        DEFAULT_SPEED = 3.0f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1.0f;

        // Zero knockback, so the hit does not push the target back even though it is a blast.
        KnockbackModifier = 0f;

        IsBlast = true;
    }
}
