/*
 * A slow blast projectile that inflicts one debuff, chosen at random for each launch, for 30 on
 * the target and on nearby actors.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Poisonball01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 2.5f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = true;
        // Random.Range with int bounds excludes 3, so indices 0 to 2 are equally likely and Venom,
        // Slow or Weak each has one chance in three.
        m_debuffTraits = new List<TraitTypes> { TraitTypes.Venom, TraitTypes.Slow, TraitTypes.Weak }[Random.Range(0, 3)];
        m_debuffDuration = 30;
    }
}
