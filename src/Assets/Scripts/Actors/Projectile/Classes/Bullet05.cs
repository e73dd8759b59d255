/*
 * Bullet with base speed 200 that targets the lowest-health enemy and marks it for 10.
 */
using UnityEngine;

public class Bullet05: Projectile {
	public Bullet05()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 200f;
	}

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        // Set before base.SetValue, so the base call runs with lowestHealth already in place.
        Targeting = TargetingType.lowestHealth;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 1f;
        this.KnockbackModifier = 100f;
        this.IsBlast = false;
        m_debuffTraits = TraitTypes.Marked;
        m_debuffDuration = 10f;
    }
}
