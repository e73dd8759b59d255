/*
 * Magic projectile that first moves backward and sinks, then speeds up forward. hSpeed starts at
 * -600 and rises by 2970 per second, so at TimeScale 1 it crosses zero after about 0.2 seconds.
 * From then on the shot moves forward and stops sinking.
 */
using DG.Tweening;
using UnityEngine;

public class Magic01a : Projectile
{
    private float acceleration;
    private float hSpeed;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = -600f;
        hSpeed = -600f;
        acceleration = 2970f;
    }

    /// <summary>
    /// Resets the motion state each time the object is enabled, so a re-enabled shot starts its arc
    /// again from -600 instead of keeping the speed it ended with.
    /// </summary>
    private void OnEnable()
    {
        hSpeed = -600f;
        acceleration = 2970f;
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
        Debug.Log("Hspeed:" + hSpeed);
        // Multiplying by FrontMultiplier turns the signed speed into a world x direction.
        var pos = hSpeed * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        transform.position += new Vector3(pos, 0f, 0f);

        // The downward drift of 60 per second applies only while hSpeed is still negative.
        if (hSpeed < 0)
        {
            transform.position += new Vector3(0f, -60f, 0f) * BattleManager.TimeScale * Time.deltaTime;
        }
        
        // The speed is updated after the move, so the first frame always uses -600.
        hSpeed += acceleration * BattleManager.TimeScale * Time.deltaTime;
    }

}
