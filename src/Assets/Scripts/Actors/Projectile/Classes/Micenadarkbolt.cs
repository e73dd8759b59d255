/*
 * Magic-type projectile with base movement, speed 3 and a low motion modifier. Awake places it at
 * (0, 18, 0).
 */
using DG.Tweening;
using UnityEngine;

public class Micenadarkbolt : Projectile
{

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
        transform.position = new Vector3(0, 18f, 0);
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 0.25f;
        KnockbackModifier = 100f;
        IsBlast = false;
        AttackType = AttackType.Magic;

    }
}
