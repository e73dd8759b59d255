using UnityEngine;

public class Wolf01 : Projectile
{

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 4;
        // The start height is fixed in Awake, before SetValue receives any spawn point.
        transform.position = new Vector3(0, 18f, 0);
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // Set before base.SetValue so the base call sees front targeting.
        Targeting = TargetingType.front;

        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1.0f;

        KnockbackModifier = 100f;

        IsBlast = false;

        // AbsorbWolf is checked first, so a target with both traits is purged rather than healed.
        // A target with neither trait gets no extra effect from this delegate.
        OnHit = () =>
        {
            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.AbsorbWolf))
            {
                // purge and restore magic
                BattleManager.Instance.HealEffect2(m_enemyToDamage, new Vector3(0f, 30f, 0f));
                m_enemyToDamage.sb.ShowText("h_purged", Color.yellow, 1.0f);
                // Health drops to zero right after the heal effect is shown, and the player's
                // magic is then fully restored.
                m_enemyToDamage.Health = 0;

                BattleManager.Instance.FullMagicRestore();
            }
            else if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.SpiritBeast))
            {
                // full heal and haste for 10s
                m_enemyToDamage.sb.ShowText("h_absorbed", new Color32(165, 115, 200, 255), 1.0f);
                // Haste lasts 10 seconds with a value of 100, and health is then reset to
                // MaxHealth.
                m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Haste, 10f, 100, false);
                BattleManager.Instance.HealEffect(m_enemyToDamage);
                m_enemyToDamage.Health = m_enemyToDamage.MaxHealth;

                // Only the SpiritBeast branch returns the projectile to the pool here.
                DestroyToPool(0);
            }
        };
    }
}
