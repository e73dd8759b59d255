/*
 * Slow rear-targeting projectile of fireball type. Its hit shows a fire burn effect on the struck
 * actor and gives it a three-second Burn trait.
 */
using UnityEngine;

public class InfernoFist : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 2f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        // Rear targeting has to be set before base.SetValue so it is already in place during the
        // base setup.
        Targeting = TargetingType.rear;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
        AttackType = AttackType.Fireball;
        OnHit = delegate()
        {
            BattleManager.Instance.FireBurnEffect(m_enemyToDamage);
            m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Burn, 3f);
        };

    }
}
