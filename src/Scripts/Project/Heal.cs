/*
 * Heal, a group heal costing 150 with a 3-second cast. On release each non-null ally except the
 * caster regains a fifth of its own maximum health. The amount is recorded on the ally's sb object
 * before it is applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class Heal : SkillReleaseState
{
    public Heal(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Heal";

        IsRechargingBP = false;
        Cost = 150;

        CastTime = 3f;

        IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
    }

    protected override void Release(float deltaTime)
    {
        if (!m_actor.SkillRelease) return;

        BattleManager.Instance.SpellActivateEffect(m_actor);
        List<Actor> allies = m_actor.GetActors(true);
        AudioController.Play("heal01");
        for (int i = 0; i < allies.Count; i++)
        {
            // The caster never heals itself with this skill.
            if (allies[i] == m_actor) continue;
            if (allies[i] != null)
            {
                // The int cast truncates, so MaxHealth 333 gives 66 and MaxHealth 250 gives 50.
                // The value is stored on sb.HealAmount first, then added to Health.
                allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.2f);
                allies[i].Health += allies[i].sb.HealAmount;
                BattleManager.Instance.HealEffect2(allies[i], Vector3.zero);
            }
        } 

         m_actor.SkillRelease = false;
    }
}
