/*
 * Launches an explosive blast fireball that is angled downward and tilted at setup, with its mesh
 * renderer hidden, and plays a burn effect on each target it damages. Reflect runs as a DOTween
 * sequence: the fireball is hidden and shifted, then brought back after a short pause and
 * reflected with a new tilt.
 */
using DG.Tweening;
using UnityEngine;

public class Fireball : Projectile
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
		// Adds a downward component to the direction from the base setup, so the fireball falls as
		// it travels.
		this.m_speedDirection += new Vector3(0f, -1f, 0f);
		base.transform.localEulerAngles = new Vector3(0f, 0f, -75f);
		this.MotionModifier = 1.5f;
		this.KnockbackModifier = 50f;
		this.IsBlast = true;
		this.IsExplosive = true;
		this.MeshRenderer.enabled = false;
		this.AttackType = AttackType.Fireball;
		this.OnHit = delegate()
		{
			BattleManager.Instance.FireBurnEffect(this.m_enemyToDamage);
		};
	}

	public override void Reflect(Actor perfectBlockActor)
	{
		// The fireball is hidden and moved 50 units backward and 30 down, then after 0.25 s
		// reactivated, reflected and rotated to 90°.
		Sequence s = DOTween.Sequence();
		s.AppendCallback(delegate()
		{
			base.gameObject.SetActive(false);
			base.transform.localPosition += new Vector3(50f * this.Actor.BackMultiplier, -30f, 0f);
		});
		s.AppendInterval(0.25f);
		s.AppendCallback(delegate()
		{
			base.gameObject.SetActive(true);
			base.Reflect(perfectBlockActor);
			base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		});
		s.Play<Sequence>();
	}
}
