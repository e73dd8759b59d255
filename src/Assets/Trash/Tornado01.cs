using UnityEngine;

public class Tornado01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 5.0f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        // These values are set after base.SetValue, so they override whatever the base call
        // assigned.
        MotionModifier = 0.35f;
        KnockbackSpeedLimiter = 325f;
        KnockbackModifier = 2250f;

        IsBlast = true;
        IsExplosive = false;
        AttackType = AttackType.Laser;

        // The delegate reads m_enemyToDamage when it runs, not when it is assigned here.
        OnHit = () =>
        {

            // The formation switch only happens for a target that still has health and is neither
            // Stationary nor Revivable; ghosting below is applied in every case.
            if (m_enemyToDamage.HealthPercentage > 0f && m_enemyToDamage.Traits.ContainsKey(TraitTypes.Stationary) == false && m_enemyToDamage.Traits.ContainsKey(TraitTypes.Revivable) == false)
            {
                BattleManager.Instance.SwitchFormation(false, m_enemyToDamage);
            }

            // White with alpha 0, set before ghosting is enabled.
            m_enemyToDamage.GhostingEffect.color     = new Color32(255, 255, 255, 0);
            m_enemyToDamage.GhostingEffect.ghostingEnabled = true;
        };

        // Debuff
        m_debuffDuration = 3f;
    }
}
