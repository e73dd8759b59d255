using UnityEngine;

public class Vulture01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 4.0f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // Set ahead of base.SetValue so the base call sees rear targeting.
        Targeting = TargetingType.rear;

        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1.0f;

        KnockbackModifier = 100f;

        IsBlast = false;
        AttackType = AttackType.Vulture;

        // Debuff
        m_debuffTraits = TraitTypes.Marked;
        // Together with the Marked trait above, this gives a 10-second Marked debuff.
        m_debuffDuration = 10f;
    }
}
