/*
 * Fast blast projectile that keeps the base movement and hit behaviour; it changes only its speed,
 * motion and knockback settings.
 */
using DG.Tweening;
using UnityEngine;

public class Lance01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 11f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1.5f;
        KnockbackModifier = 100f;
        IsBlast = true;
    }


}
