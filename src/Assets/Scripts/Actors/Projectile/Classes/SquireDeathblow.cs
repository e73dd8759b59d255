/*
 * A Napalm projectile that first drifts backward and down, then speeds up toward the frontmost
 * opponent and leaves it Startled, Defenseless and Paralysed for 3 on hit. Its own UpdatePosition
 * replaces the base movement and ignores m_speed. OnEnable resets the horizontal speed for each
 * launch, and a reflection levels the path and stops the acceleration.
 */
using DG.Tweening;
using UnityEngine;

public class SquireDeathblow : Projectile
{
	
    private float acceleration;
    private Vector3 defaultPos;
    private float hSpeed;

    protected override void Awake()
    {
        base.Awake();
        hSpeed = -200f;
        acceleration = 2000f;
        transform.position = new Vector3(0, 18, 0);
    }


    private void OnEnable()
    {
        // OnEnable runs when SetValue enables the component, so each launch starts at -300
        // whatever Awake set.
        hSpeed = -300f;
        acceleration = 2000f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
		
        MotionModifier = 0.35f;
        KnockbackModifier = 0;
        IsBlast = false;
        IsExplosive = true;
		
        // Stored after the base has placed it, so Reflect can restore this height after the
        // initial dip.
        defaultPos = transform.position;
        
		MotionModifier = 0.35f;
		KnockbackModifier = 0;
		IsBlast = false;
        IsExplosive = true;
        AttackType = AttackType.Napalm;
        OnHit = () =>
		{
			m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Startled, 3f, 100, true);
			m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Defenseless, 3f, 100, true);
			m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Paralysis, 3f, 100, true);
		};
    }

    public override void Reflect(Actor perfectBlockActor)
    {
        transform.position = new Vector3(transform.position.x, defaultPos.y, transform.position.z);
        // With no acceleration, hSpeed stays at its current value; the direction changes only
        // through Actor.FrontMultiplier, which now belongs to the blocker. OnEnable restores 2000
        // on the next launch.
        acceleration = 0;
        base.Reflect(perfectBlockActor);
    }

    protected override void UpdatePosition()
    {
        float hStep = hSpeed * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        transform.position += new Vector3(hStep, 0, 0);

        // The fall of 60 units per second lasts only while hSpeed is negative: from -300 at 2000
        // per second that is 0.15 s at TimeScale 1, a drop of 9 units.
        if (hSpeed < 0)
        {
            transform.position += new Vector3(0f,-60f , 0) * BattleManager.TimeScale * Time.deltaTime;
        }
        
        Debug.Log("Accel : " + acceleration* BattleManager.TimeScale * Time.deltaTime);
        hSpeed += acceleration * BattleManager.TimeScale * Time.deltaTime;

    }
}
