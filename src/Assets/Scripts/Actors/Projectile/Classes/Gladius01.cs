/*
 * Projectile aimed at the caster's lowest-health target. During setup, before any hit, it puts a
 * splash mark on that target and gives it a five-second Marked trait.
 */
using DG.Tweening;
using UnityEngine;

public class Gladius01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 6f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // Targeting is assigned before base.SetValue so the base setup already runs with
        // lowest-health targeting.
        Targeting = TargetingType.lowestHealth;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        var targetActor = actor.GetLowestHP();

        BattleManager.Instance.MarkSplashEffect(targetActor);
        
        targetActor.AddOrUpdateTraits(TraitTypes.Marked, 5f);

        MotionModifier = 0.80f;
        KnockbackModifier = 100f;
        IsBlast = false;

    }
}
