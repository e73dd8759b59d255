/*
 * Configures a fire projectile aimed at the front target that punishes an already-debuffed target
 * with an extra Napalm damage call and heavier knockback.
 */
using UnityEngine;

public class Dragondebuff : Projectile
{
	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 4f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		this.Targeting = TargetingType.front;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.65f;
		this.KnockbackModifier = 100f;
		this.IsExplosive = false;
		this.AttackType = AttackType.Fireball;
		this.OnHit = delegate()
		{
			if (this.m_enemyToDamage.HasDebuff)
			{
				this.m_enemyToDamage.sb.ShowText("h_extraDamage", Color.yellow, 1f);
				// Stays at 400 on this instance until the next SetValue resets it to 100.
				this.KnockbackModifier = 400f;
				this.m_enemyToDamage.DamageEnemy(TraitTypes.None, 0f, 1.5f, true, true, AttackType.Napalm, string.Empty, false);
			}
		};
	}
}
