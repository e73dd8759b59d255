/*
 * Flies a projectile that advances at a fixed rate, bobs on an inverted sine wave, and rotates to
 * match its travel direction each frame. On a hit, an AbsorbDrake target is set to zero health
 * with a full magic restore. Otherwise, a SpiritBeast target is healed to full, given 10 seconds
 * of Haste, and the projectile is returned to the pool immediately. Reflect keeps the height taken
 * after the base setup.
 */
using UnityEngine;

public class Drake01b : Projectile
{
	private float m_frequency;

	private float m_amplitudo;

	private Vector3 m_pos;

	private Vector3 m_axis;

	private Vector3 defaultPos;

	public float xSpeed;

	public float ySpeed;

	public float hSpeed;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 30f;
		this.m_frequency = 4f;
		this.m_amplitudo = 100f;
		this.xSpeed = 1f;
		this.ySpeed = 0f;
		this.hSpeed = 350f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.m_pos = spawnPoint;
		this.m_axis = base.transform.up;
		this.MotionModifier = 0.7f;
		this.KnockbackModifier = 1000f;
		this.IsBlast = true;
		this.defaultPos = base.transform.position;
		OnHit = delegate()
		{
			if (this.m_enemyToDamage.Traits.ContainsKey(TraitTypes.AbsorbDrake))
			{
				BattleManager.Instance.HealEffect2(this.m_enemyToDamage, new Vector3(0f, 30f, 0f));
				this.m_enemyToDamage.sb.ShowText("h_purged", Color.yellow, 1f);
				this.m_enemyToDamage.Health = 0;
				BattleManager.Instance.FullMagicRestore();
			} else if (this.m_enemyToDamage.Traits.ContainsKey(TraitTypes.SpiritBeast))
			{
				this.m_enemyToDamage.sb.ShowText("h_absorbed", new Color32(165, 115, 200, byte.MaxValue), 1f);
				this.m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Haste, 10f, 100, false);
				BattleManager.Instance.HealEffect(this.m_enemyToDamage);
				this.m_enemyToDamage.Health = this.m_enemyToDamage.MaxHealth;
				base.DestroyToPool(0f);
			}
		};
	}

	public override void Reflect(Actor perfectBlockActor)
	{
		base.transform.position = new Vector3(base.transform.position.x, this.defaultPos.y, base.transform.position.z);
		base.Reflect(perfectBlockActor);
	}

	protected override void UpdatePosition()
	{
		this.xSpeed = this.Actor.FrontMultiplier * this.hSpeed * BattleManager.TimeScale * Time.deltaTime;
		// The negated amplitude mirrors the bob: with the same 1.57 s period on Time.time, this
		// projectile dips whenever the positive-amplitude version rises, peaking at 2 units per
		// 0.02 s frame.
		this.ySpeed = this.m_axis.y * Mathf.Sin(Time.time * this.m_frequency) * -this.m_amplitudo * BattleManager.TimeScale * Time.deltaTime;
		// Heading in degrees from the two per-frame steps; a downward step of 2 against 7 forward
		// gives about -15.9°.
		float z = 57.29578f * Mathf.Atan2(this.ySpeed, this.xSpeed * this.Actor.FrontMultiplier);
		base.transform.position += new Vector3(this.xSpeed, this.ySpeed, 0f) * BattleManager.TimeScale;
		base.transform.eulerAngles = new Vector3(0f, base.transform.rotation.eulerAngles.y, z);
	}
}
