/*
 * A single-target projectile aimed at the frontmost opponent, with default speed 10 and no debuff.
 */
using DG.Tweening;
using UnityEngine;

public class Stonegaze : Projectile
{

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 10f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
    }

}
