/*
 * A blast projectile with default speed 5 that petrifies, for 10 and at 100 percent chance, both
 * the struck target and every actor within blast range.
 */
using DG.Tweening;
using UnityEngine;

public class Petrify01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 5f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = true;
        // Assigned after base.SetValue, which resets the debuff to None.
        m_debuffTraits = TraitTypes.Petrified;
        m_debuffChance = 100;
        m_debuffDuration = 10;
    }
}
