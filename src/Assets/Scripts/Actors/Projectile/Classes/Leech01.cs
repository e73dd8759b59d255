/*
 * Front-targeted projectile that moves buffs away from the struck actor. On hit it checks that
 * actor for Aegis, Charged, Haste, Regen, Focused and Shield. It gives each trait it finds to
 * every actor in the struck actor's GetActors(false) list for ten seconds. Then it calls
 * RemoveTraits(true) on the struck actor.
 */
using DG.Tweening;
using UnityEngine;

public class Leech01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 5f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1f;
        KnockbackModifier = 200f;
        IsBlast = false;

        OnHit = delegate ()
        {
            // The list is fetched once and reused by all six checks below.
            var actorList = m_enemyToDamage.GetActors(false);
            // Each trait is checked separately, so a target holding several of them passes on
            // every one. The new duration is always 10, whatever time the target had left.
            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Aegis))
            {
                for(int i=0; i< actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Aegis, 10f);
            }

            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Charged))
            {
                for (int i = 0; i < actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Charged, 10f);
            }

            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Haste))
            {
                for (int i = 0; i < actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Haste, 10f);
            }

            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Regen))
            {
                for (int i = 0; i < actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Regen, 10f);
            }

            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Focused))
            {
                for (int i = 0; i < actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Focused, 10f);
            }

            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.Shield))
            {
                for (int i = 0; i < actorList.Count; i++)
                    actorList[i].AddOrUpdateTraits(TraitTypes.Shield, 10f);
            }

            // This call comes last, after every ContainsKey check has read the target's traits;
            // moving it earlier would change what the checks find.
            m_enemyToDamage.RemoveTraits(true);
        };

    }


}
