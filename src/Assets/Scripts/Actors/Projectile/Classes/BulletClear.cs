/*
 * Front-targeted bullet that spreads the hit enemy's beneficial traits to the actors from
 * GetActors(false), then strips the hit enemy's traits.
 */
using UnityEngine;

public class BulletClear: Projectile {
    public BulletClear()
    {
    }

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 5f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		Targeting = TargetingType.front;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 200f;
		this.IsBlast = false;
		OnHit = delegate {
			// Fetched once, so all six trait checks grant to the same list; an empty list means
			// nothing is granted, but the removal below still runs.
			var targetedActors = m_enemyToDamage.GetActors(false);
			// Each of the six checks is independent, so an enemy with Haste and Shield passes both
			// on, each for 10.
			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Aegis))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Aegis, 10f, 100);
				}
			}

			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Charged))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Charged, 10f, 100);
				}
			}
			
			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Haste))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Haste, 10f, 100);
				}
			}
			
			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Regen))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Regen, 10f, 100);
				}
			}

			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Focused))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Focused, 10f, 100);
				}
			}

			if(m_enemyToDamage.Traits.ContainsKey(TraitTypes.Shield))
			{
				for(int i=0; i < targetedActors.Count; i++){
					targetedActors[i].AddOrUpdateTraits(TraitTypes.Shield, 10f, 100);
				}
			}

            // This runs after every check, so the checks read the enemy's traits as they were at
            // impact.
            m_enemyToDamage.RemoveTraits(true);
		};
	}
}
