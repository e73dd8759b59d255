/*
 * Configures a slow, speed-2 magic projectile aimed at the front target that applies Weak for 10
 * seconds with 200 knockback.
 */
using UnityEngine;

public class Darkmagic02 : Projectile
{
	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 2f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		this.Targeting = TargetingType.front;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 200f;
		this.IsBlast = false;
		this.AttackType = AttackType.Magic;
		// Advances the projectile by one frame's step along the direction from the base setup,
		// scaled by facing and the battle time scale.
		base.transform.position += this.m_speedDirection * this.Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
		this.m_debuffTraits = TraitTypes.Weak;
		this.m_debuffDuration = 10f;
	}
}
