/*
 * IceStomp, an instant ground stomp costing 5. On release it plays the ice-line effect, waits 0.15
 * seconds in a DOTween sequence, then hits every enemy captured at release once for full ice
 * damage. The sequence sits in BattleManager's SkillSequenceList until its single callback removes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class IceStomp : SkillReleaseState
{
    public IceStomp(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Frostbite";

        IsRechargingBP = false;
        Cost = 5;

        CastTime = 0f;

        IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
    }

    protected override void Release(float deltaTime)
    {
        // The remaining body runs only on the release frame. The indentation below does not mean
        // it is inside a nested block.
        if (!m_actor.SkillRelease) return;
			AudioController.Play("frostbite_impact");
            m_actor.MotionModifier = 1.25f;
            m_actor.KnockbackModifier = 100;
            List<Actor> enemies = m_actor.GetActors(false);

            BattleManager.Instance.IcelineEffect(m_actor);
            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);

            damageDelay.AppendInterval(0.15f);
            // This one callback deals all the damage, and it checks the captured enemies for null
            // only at the moment it fires.
            damageDelay.AppendCallback(() =>
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    Actor enemy = enemies[i];
                    if (enemy != null)
                    {
                        m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2, 75, false);
                        enemy.GetDamage(m_actor, 1f, false, true, AttackType.Ice, true);
                    }
                }
                // The sequence removes itself from the list after its single hit.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            }).Play();
                // The flag is cleared straight after scheduling, before the delayed hit lands.
                m_actor.SkillRelease = false;
        
    }
}
