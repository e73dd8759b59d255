/*
 * A single-target projectile aimed at the opponent with the lowest health that applies Marked for
 * 10; the debuff chance stays at the base value of 100.
 */
using DG.Tweening;
using UnityEngine;

public class Scar01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 200f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.lowestHealth;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
        m_debuffTraits = TraitTypes.Marked;
        m_debuffDuration = 10f;
    }
}
