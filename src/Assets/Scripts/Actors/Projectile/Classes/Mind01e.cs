/*
 * Mind-type projectile that uses casting targeting and base movement, and sets Cripple as its
 * debuff for ten seconds.
 */
using DG.Tweening;
using UnityEngine;

public class Mind01e : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 10f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // The targeting mode must be assigned before base.SetValue so it is in place during the
        // base setup.
        Targeting = TargetingType.casting;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        AttackType = AttackType.Mind;
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
        m_debuffTraits = TraitTypes.Cripple;
        m_debuffDuration = 10f;
    }
}
