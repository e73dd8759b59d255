/*
 * Implements a group heal. On the release frame it plays the spell effect on the caster, then
 * heals each non-null actor from GetActors(true) by a tenth of that actor's MaxHealth, showing a
 * heal effect on each one. Its CastTime of 7 is the longest among these skills, and it uses no
 * ghosting.
 */
using UnityEngine;
using DG.Tweening;

public class SoulHealing : SkillReleaseState
{
    public SoulHealing(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 7;
        SkillName = "d_Soul_Healing";
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => { m_actor.SetState(StateTypes.Idle); });
    }


    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            var allyActors = m_actor.GetActors(true);
            for (int i = 0; i < allyActors.Count; i++)
            {
                if (allyActors[i] != null)
                {
                    // The heal is truncated to an int: a MaxHealth of 95 gives 9.5, which heals as
                    // 9. The amount is stored in sb.HealAmount before it is added to Health.
                    allyActors[i].sb.HealAmount = (int)(allyActors[i].MaxHealth * 0.1f);
                    allyActors[i].Health += allyActors[i].sb.HealAmount;
                    BattleManager.Instance.HealEffect(allyActors[i]);
                }
            }
            m_actor.SkillRelease = false;

        }
    }
}
