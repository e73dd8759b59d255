/*
 * Bullet with base speed 10 and full motion that applies the Startled debuff on hit, with the
 * duration value set below.
 */
using UnityEngine;

public class Bullet04: Projectile {
	public Bullet04()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 10f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
        m_debuffTraits = TraitTypes.Startled;
		m_debuffDuration = -2f;
	}
	
}
