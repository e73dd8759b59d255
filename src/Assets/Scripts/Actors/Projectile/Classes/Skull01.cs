/*
 * A Fireball-type blast aimed at the rearmost opponent that also puts a splash marker on a rear
 * actor at launch.
 */
using DG.Tweening;
using UnityEngine;

public class Skull01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.rear;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        // Looked up separately with readyCheck, so the marked actor can differ from the target the
        // base chose, for example when a marked actor overrode Targeting.
        var TargetActor = actor.GetRearActor(readyCheck: true);
        if (TargetActor != null)
        {
            BattleManager.Instance.MarkSplashEffect(TargetActor);
        }

        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = true;
        AttackType = AttackType.Fireball;
    }
}
