/*
 * Variant of the blessing with the same animation and once-per-release flag handling. It differs
 * in four ways: a 1.5 second cast time, one fixed voice line for non-enemy casters, a shorter
 * Regen, and a heal that skips the caster itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BywwdisBlessingEnemy : SkillReleaseState
{
    public BywwdisBlessingEnemy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = new StateInitializerDelegate(ReleaseInitialize);
        State = Release;
        SkillName = "d_BywwdisBlessing";
        IsRechargingBP = false;
        Cost = 95;
        CastTime = 1.5f;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            if (!m_actor.IsEnemy)
            {
                AudioController.Play("legate_bywwdisblessing");
            }

            List<Actor> actorList = m_actor.GetActors(true);
            AudioController.Play("heal01");
            for (int count = 0; count < actorList.Count; count++)
            {
                // The caster is excluded by reference comparison, so only the other actors in
                // GetActors(true) are healed.
                if(actorList[count] == m_actor)
                {
                    continue;
                }
                if (actorList[count] != null)
                {
                    actorList[count].sb.HealAmount = (int)(actorList[count].MaxHealth * 0.2f);
                    actorList[count].Health += actorList[count].sb.HealAmount;
                    // Regen lasts 4 here rather than the 10 of the player version; the heal is
                    // still 20% of max health, truncated.
                    actorList[count].AddOrUpdateTraits(TraitTypes.Regen, 4f, 100, true);
                    BattleManager.Instance.BywwdiHealEffect(actorList[count]);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
}
