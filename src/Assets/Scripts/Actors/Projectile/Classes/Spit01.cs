/*
 * An explosive, single-target Cannon projectile. A perfect block or parry does not send it back:
 * it cripples the blocker with CoatCripple and returns it to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class Spit01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        AttackType = AttackType.Cannon;
        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
        IsExplosive = true;
    }

    public override void Reflect(Actor perfectBlockActor)
    {
        // Owner and target are switched, but m_speedDirection and facing stay unchanged, and the
        // object is pooled at the end of this call.
        Actor = perfectBlockActor;
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        // Passes -2 as duration and 100 as chance.
        perfectBlockActor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2, 100, true);
        BattleManager.Instance.CoatCrippleEffect(perfectBlockActor);
        AudioController.Play("generic_buff");
        DestroyToPool(0f);
        Debug.Log("Test complete!");

    }
}
