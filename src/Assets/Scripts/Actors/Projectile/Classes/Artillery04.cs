/*
 * Blast cannon shell that is not explosive and whose x speed grows by 16.5·TimeScale every frame
 * on top of m_speedDirection.
 */
using UnityEngine;

public class Artillery04: Projectile
{
    public Artillery04()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 0;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 0.9f;
        this.KnockbackModifier = 200f;
        this.IsBlast = true;
        this.IsExplosive = false;
        this.AttackType = AttackType.Cannon;
    }

    protected override void UpdatePosition()
    {
        // Moves by m_speedDirection times FrontMultiplier, so a shell facing backward mirrors both
        // axes.
        transform.position += m_speedDirection * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        // The growth is added per frame, so faster frame rates accelerate it sooner.
        m_speedDirection.x += 16.5f * BattleManager.TimeScale;
    }
}
