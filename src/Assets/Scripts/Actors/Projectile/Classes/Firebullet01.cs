/*
 * Configures a speed-3 fire bullet with 50 knockback that applies Burn for 2 seconds and plays the
 * fire-burn effect on the damaged target when it hits.
 */
using UnityEngine;

public class Firebullet01 : Projectile
{
	public Renderer MeshRenderer;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 3f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.75f;
		this.KnockbackModifier = 50f;
		this.IsBlast = false;
		this.IsExplosive = false;
		this.m_debuffTraits = TraitTypes.Burn;
		this.m_debuffDuration = 2f;
		this.OnHit = delegate()
		{
			BattleManager.Instance.FireBurnEffect(this.m_enemyToDamage);
		};
	}
}
