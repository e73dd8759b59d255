/*
 * An explosive, single-target Dark projectile. When reflected it flies back at triple speed and
 * marks the blocker's frontmost opponent with SkeletonBrideBossWeakness.
 */
using DG.Tweening;
using UnityEngine;

public class Soulreflect01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1.25f;
        KnockbackModifier = 150f;
        IsBlast = false;
        IsExplosive = true;
        AttackType = AttackType.Dark;
    }

    /// <summary>
    /// Unlike the base, it adds neither Unblockable nor SuperBreaker and turns 180 degrees about z
    /// rather than y.
    /// </summary>
    public override void Reflect(Actor perfectBlockActor)
    {
        Actor = perfectBlockActor;
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        transform.localEulerAngles = Actor.IsEnemy ? new Vector3(0f, 0f, 180f) : new Vector3(0f, 0f, 0f);
        m_speedDirection = new Vector3(m_speed * 3f * Actor.FrontMultiplier, 0, 0);
        // m_enemyToDamage was just reassigned, so the trait lands on the new target, not on the
        // blocker.
        m_enemyToDamage.AddOrUpdateTraits(TraitTypes.SkeletonBrideBossWeakness, -1, 100);
    }
}
