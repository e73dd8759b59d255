/*
 * Explosive fireball turned to -90 degrees around z at setup. Its hit shows a burn effect unless
 * low-spec mode is on. A reflect hides it, moves it 50 units behind on local x, waits 0.25
 * seconds, shows it again, runs the base reflection and turns it to +90 degrees.
 */
using DG.Tweening;
using UnityEngine;

public class Micenafireball : Projectile
{
    public Renderer MeshRenderer;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        // This rotation is applied after base.SetValue, so it overrides any rotation the base
        // setup leaves behind.
        transform.localEulerAngles = new Vector3(0f, 0f, -90f);

        MotionModifier = 1.15f;
        KnockbackModifier = 50f;
        IsBlast = true;
        IsExplosive = true;
        AttackType = AttackType.Fireball;
        OnHit = delegate ()
        {
            if (!GeneralDataManager.Instance.PcLowSpecOn)
                BattleManager.Instance.FireBurnEffect(m_enemyToDamage);
        };

    }


    public override void Reflect(Actor perfectBlockActor)
    {
        // The DOTween sequence holds the reflect steps in order, so the base reflection runs only
        // after the hide and the delay.
        var s = DOTween.Sequence();

        s.AppendCallback(delegate () {
            gameObject.SetActive(false);
            // Actor is still the original owner here, because base.Reflect has not run yet. The y
            // position is kept.
            transform.localPosition = new Vector3(50f * Actor.BackMultiplier, transform.localPosition.y, 0);
        });
        s.AppendInterval(0.25f);

        s.AppendCallback(delegate () {
            gameObject.SetActive(true);

            // The base reflection runs while the object is active again, and the flip to +90
            // degrees follows it.
            base.Reflect(perfectBlockActor);
            transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        });

        s.Play();
    }

}
