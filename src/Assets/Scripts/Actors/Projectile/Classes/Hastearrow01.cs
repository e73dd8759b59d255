/*
 * Front-targeted explosive projectile. On hit it plays a sound and gives a five-second Haste trait
 * to each non-null actor in the list the struck actor returns from GetActors(false). A visual
 * effect is added for each of them unless low-spec mode is on.
 */
using DG.Tweening;
using UnityEngine;

public class Hastearrow01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 8f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1f;
        KnockbackModifier = 250f;
        IsExplosive = true;
        OnHit = delegate ()
        {
            AudioController.Play("accela");
            // The list comes from the struck actor, not from the shooter. An empty list means no
            // actor gets the buff.
            var actorList = m_enemyToDamage.GetActors(false);
            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i] != null)
                {
                    // Low-spec mode skips only the visual effect; the Haste trait is still
                    // applied.
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                        BattleManager.Instance.AccelaEffect(actorList[i]);
                    actorList[i].AddOrUpdateTraits(TraitTypes.Haste, 5f);
                }
            }
        };

    }
}
