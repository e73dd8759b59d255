/*
 * Explosive magic-draining projectile with a default speed of 0. Its hit calls
 * DrainPrincessMagic(3). A perfect block does not send it back. Instead, the blocker becomes its
 * owner, its target becomes the blocker's frontmost actor, RestoreExtraPrincessMagic(1.5) is
 * called, and DestroyToPool runs with no delay.
 */
using DG.Tweening;
using UnityEngine;

public class Magicdrain01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 0f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1.5f;
        KnockbackModifier = 200f;
        IsBlast = false;
        IsExplosive = true;
        OnHit = delegate()
        {
            BattleManager.Instance.DrainPrincessMagic(3f);
        };

    }

    private static System.Action tg;
    /// <summary>
    /// This replaces the base reflection completely, because base.Reflect is never called. The shot
    /// is removed instead of flying back.
    /// </summary>
    public override void Reflect(Actor perfectBlockActor)
    {
        Actor = perfectBlockActor;
        // The enemy flag is copied from the new owner so that the side fields agree with the Actor
        // reassigned just above.
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        BattleManager.Instance.RestoreExtraPrincessMagic(1.5f);
        DestroyToPool(0f);
    }

    

    protected override void UpdatePosition()
    {
        transform.position += m_speedDirection * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        // The x step is scaled by TimeScale only, not deltaTime, so it adds 16.5 every frame.
        m_speedDirection.x += 16.5f * BattleManager.TimeScale;
    }
}
