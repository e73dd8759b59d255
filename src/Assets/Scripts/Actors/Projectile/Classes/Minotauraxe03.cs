/*
 * A spinning projectile that flies straight along its owner's facing direction while turning about
 * its z axis, aimed at the opposing actor with the lowest health. A perfect block or parry hands
 * it to the blocker, makes it unblockable and counts a loop on the new target.
 */
using DG.Tweening;
using UnityEngine;

public class Minotauraxe03 : Projectile
{
    private Vector3 m_pos;
    private Vector3 m_axis;
    private float rotationspeed = 600f;
    private float rotationZ = 1f;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 600f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // Set before base.SetValue, because the base reads Targeting when it picks
        // m_enemyToDamage.
        Targeting = TargetingType.lowestHealth;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        m_pos = spawnPoint;
        m_axis = transform.up;
        MotionModifier = 0.75f;
        KnockbackModifier = 0f;
        IsBlast = false;
    }

    protected override void UpdatePosition()
    {
        rotationZ = rotationspeed * Time.deltaTime;
        // Advances the tracked point without BattleManager.TimeScale. At speed 600 and deltaTime
        // 0.02 that is 600 × 0.02 = 12 units per frame.
        m_pos += new Vector3(Actor.FrontMultiplier, 0, 0) * Time.deltaTime * m_speed;
        // The axis-by-axis sum equals m_pos + m_axis, so the base's -1 z shift of the spawn point
        // is not kept.
        transform.position = Vector3.forward * (m_pos + m_axis).z + Vector3.right * (m_pos + m_axis).x + Vector3.up * (m_pos + m_axis).y;
        transform.Rotate(0, 0, rotationZ);
    }

    public override void Reflect(Actor perfectBlockActor)
    {
        Actor = perfectBlockActor;
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        transform.localEulerAngles = Actor.IsEnemy ? new Vector3(0f, 0f, 180f) : new Vector3(0f, 0f, 0f);
        // The flight direction reverses because UpdatePosition reads Actor.FrontMultiplier, which
        // now belongs to the blocker.
        m_speedDirection = new Vector3(m_speed * 3f * Actor.FrontMultiplier * BattleManager.TimeScale, 0, 0);
        AddOrUpdateTraits(TraitTypes.Unblockable, -1, 100);
        m_enemyToDamage.specialAttackLoopCounter++;
    }
}
