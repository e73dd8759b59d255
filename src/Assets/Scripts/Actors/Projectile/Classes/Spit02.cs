/*
 * A slow, explosive Cannon blast with knockback modifier 1500 that damages the target and actors
 * in range, then returns to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class Spit02 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 2f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        AttackType = AttackType.Cannon;
        MotionModifier = 0.5f;
        KnockbackModifier = 1500f;
        IsBlast = true;
        IsExplosive = true;
    }
}
