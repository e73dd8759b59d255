/*
 * Straight-line shard that drifts at a random vertical slope, ignoring the owner's facing and the
 * speed it was given.
 */
using DG.Tweening;
using UnityEngine;

public class Shear01a : Projectile
{
    private float YSpeed;

    protected override void Awake()
    {
        base.Awake();
        // The slope is rolled once per instance in Awake, so a SetValue call does not change it.
        YSpeed = Random.Range(-5f, 5f);
        DEFAULT_SPEED = 15f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.rear;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 0.3f;
        KnockbackModifier = 25f;
        IsBlast = false;
    }

    protected override void UpdatePosition()
    {
        // With TimeScale 1 and YSpeed 5, one second moves it 15 right and 5 up.
        transform.position += new Vector3(DEFAULT_SPEED, YSpeed, 0) * Time.deltaTime * BattleManager.TimeScale;
    }
}
