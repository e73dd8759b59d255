/*
 * Explosive dark arrow with base speed 10 that picks Cripple or Slow at random on each SetValue
 * call and applies it for 15.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowCripple: Projectile {
	public ArrowCripple()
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
		this.MotionModifier = 0.55f;
		this.KnockbackModifier = 100f;
		this.IsExplosive = true;
		this.AttackType = AttackType.Dark;

		List<TraitTypes> traits = new List<TraitTypes>(){TraitTypes.Cripple, TraitTypes.Slow};
		// Integer Random.Range(0, 2) gives only 0 or 1, so each debuff has an even chance.
		int index = Random.Range(0, 2);
        m_debuffTraits = traits[index];
        m_debuffDuration = 15f;
	}


}
