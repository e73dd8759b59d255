/*
 * An explosive, single-target projectile. A perfect block or parry does not send it back: it turns
 * off the magic jammer, plays the ally leader's block animation and dispel effect, gives the
 * blocker's frontmost opponent FireArmorBreak for 15 and returns to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class ThroneFire : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1.5f;
        KnockbackModifier = 200f;
        IsBlast = false;
        IsExplosive = true;
    }
	
	    public override void Reflect( Actor perfectBlockActor)
    {
        Actor = perfectBlockActor;
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        BattleManager.Instance.SetMagicJammer(false);
        // The ally leader plays Block once, then returns to Idle.
        BattleManager.Instance.AllyLeader.SetUnloopedAnimation(BattleManager.Instance.AllyLeader.SpineAnimationList.Block, StateTypes.Idle);
        BattleManager.Instance.DispelEffect(BattleManager.Instance.AllyLeader);
        // m_enemyToDamage was just reassigned, so the armour break lands on the blocker's
        // frontmost opponent.
        m_enemyToDamage.AddOrUpdateTraits(TraitTypes.FireArmorBreak, 15, 100);
        BattleManager.Instance.FragileTraitVFX( m_enemyToDamage);
        AudioController.Play("dispel");
        DestroyToPool(0f);
    }
}
