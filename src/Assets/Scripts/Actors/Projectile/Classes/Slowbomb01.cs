/*
 * A slow, explosive blast aimed at the rearmost opponent. A hit removes Marked from an ally-side
 * target, and a reflection clears Marked before the projectile turns.
 */
using DG.Tweening;
using UnityEngine;

public class Slowbomb01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        // With the base factor of 100 this is 0.25 × 100 = 25 units per second at TimeScale 1.
        DEFAULT_SPEED = 0.25f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.rear;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1.5f;
        KnockbackModifier = 700f;
        IsBlast = true;
        IsExplosive = true;
        AttackType = AttackType.Jotunn;
        OnHit = () =>
        {
            if (m_enemyToDamage != null && !m_enemyToDamage.IsEnemy)
            {
                m_enemyToDamage.RemoveTraits(TraitTypes.Marked);
            }
        };
    }

    public override void Reflect(Actor perfectBlockActor)
    {
        // Must run before base.Reflect, which replaces m_enemyToDamage with the blocker's
        // frontmost opponent.
        m_enemyToDamage.RemoveTraits(TraitTypes.Marked);
        base.Reflect(perfectBlockActor);
    }
}
