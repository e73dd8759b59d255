/*
 * Magic projectile that starts at rest and speeds up in the front direction. hSpeed starts at 0
 * and rises by 620 per second, so at TimeScale 1 it moves at 310 per second after half a second.
 * Awake places it at (0, 18, 0).
 */
using DG.Tweening;
using UnityEngine;

public class MicenadarkboltBackup : Projectile
{
    private float acceleration;
    private float hSpeed;
    private Vector3 defaultPos;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 0f;
        hSpeed = 0f;
        acceleration = 620f;
        transform.position = new Vector3(0, 18f, 0);
    }

    /// <summary>
    /// Speed and acceleration are reset on every enable, so each activation starts again from rest.
    /// </summary>
    private void OnEnable()
    {
        hSpeed = 0f;
        acceleration = 620f;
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
        // TimeScale scales both this move and the acceleration below, so slowing time slows the
        // shot twice over.
        var pos = hSpeed * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        transform.position += new Vector3(pos, 0, 0);

        // The speed is updated after the move, so the first frame of a flight does not move the
        // shot.
        hSpeed += acceleration * BattleManager.TimeScale * Time.deltaTime;
    }
}
