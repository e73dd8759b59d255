/*
 * Blast bee shot that drifts backward and downward, then accelerates forward, applying Venom on
 * hit.
 */
using UnityEngine;

public class Bee02: Projectile {
    private float hSpeed;
    private float acceleration;
    private Vector3 defaultPos;
	public Bee02()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		hSpeed = -600f;
        acceleration = 2970f;

        transform.position = new Vector3(0, 18, 0);
    }
    /// <summary>
    /// Runs each time the object is enabled, so a pooled bee restarts from -600 with the full
    /// acceleration.
    /// </summary>
    private void OnEnable()
    {
        hSpeed = -600f;
        acceleration = 2970f;
    }
    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        // Taken after base.SetValue, so the height captured here is the one Reflect restores.
        defaultPos = transform.position;
        this.MotionModifier = 1f;
        this.KnockbackModifier = 500f;
        this.IsBlast = true;
        this.AttackType = AttackType.Cannon;
        // Only the debuff type is set here; m_debuffDuration is not assigned in this class.
        m_debuffTraits = TraitTypes.Venom;
    }

    /// <summary>
    /// Resets the height to the launch value and zeroes acceleration before the base reflect, which
    /// freezes hSpeed at its current value.
    /// </summary>
    public override void Reflect(Actor perfectBlockActor)
    {
        transform.position = new Vector3(transform.position.x, defaultPos.y, transform.position.z);
        acceleration = 0f;
        base.Reflect(perfectBlockActor);
        
    }

    protected override void UpdatePosition()
    {
        float xSpeed = hSpeed * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        transform.position += new Vector3(xSpeed, 0f, 0f);

        // Sinks 60 units per second only while hSpeed is below zero, which lasts about 600/2970 ≈
        // 0.2 s at TimeScale 1.
        if (hSpeed < 0)
        {
            transform.position += new Vector3(0, -60, 0) * BattleManager.TimeScale * Time.deltaTime;
        }
        else
        {

        }
        // hSpeed grows by 2970·TimeScale per second until Reflect sets acceleration to zero.
        hSpeed += acceleration * BattleManager.TimeScale * Time.deltaTime;
    }
}
