/*
 * Blast arrow with base speed 10 and motion 0.5 that applies Venom for 15 on hit.
 */
using UnityEngine;

public class ArrowVenom: Projectile {
	public ArrowVenom()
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
		this.MotionModifier = 0.5f;
		this.KnockbackModifier = 100f;
		this.IsBlast = true;

		m_debuffTraits = TraitTypes.Venom;
		m_debuffDuration = 15f;
	}
}
