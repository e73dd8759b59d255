/*
 * Golemancy, a long-cast group skill costing 150. On the release frame it raises each dead ally
 * other than the caster with a permanent attack boost and Venom. Every living ally other than the
 * caster gets the Charged trait instead. As in the other skills here, Release does nothing until
 * the actor's SkillRelease flag is set, then clears it, so the effect runs once per cast.
 */
using System.Collections.Generic;
using UnityEngine;

public class Golemancy : SkillReleaseState
{
    public Golemancy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Golemancy";

        IsRechargingBP = false;
        Cost = 150;

        CastTime = 10f;

        IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        AudioController.Play("deathblow_charge2");
        AudioController.Play("cin_soul_pull");
    }

    protected override void Release(float deltaTime)
    {
        // Release is polled every frame, so this guard holds the effect back until the animation
        // signals the release point.
        if (!m_actor.SkillRelease) return;
        BattleManager.Instance.SpellActivateEffect(m_actor);
        List<Actor> allies = m_actor.GetActors(true);
        for (int i = 0; i < allies.Count; i++)
        {
            if (allies[i] == m_actor) continue;

            // An ally counts as dead when its current state is the very Die state object stored in
            // its States table.
            if (allies[i].CurrentState == allies[i].States[StateTypes.Die]) 
            {
                AudioController.Play("darkmagic");
                BattleManager.Instance.GolemancyEffect(allies[i]);
                allies[i].OnRevive = () => allies[i].AddOrUpdateTraits(TraitTypes.Venom, 1000, 100, false);
                allies[i].Revive(true);
                allies[i].sb.ShowText("h_alive", Color.white, 1f);
                allies[i].sb.ShowText("h_attackup", Color.yellow, 1f);
                // The boost adds to ATKFactor each time, so repeated revivals stack. If ATKFactor
                // was 1 and base SlashingDamage is 40, it becomes 1.5 and damage becomes 60, with
                // the int cast truncating fractions.
                allies[i].ATKFactor += 0.5f;
                allies[i].SlashingDamage = (int)(allies[i].BaseStats.SlashingDamage * allies[i].ATKFactor);
            }
            else
            {
                // Living allies get the Charged trait in place of a revival.
                BattleManager.Instance.UseDeathblowEffect(allies[i], Vector3.zero);
                allies[i].AddOrUpdateTraits(TraitTypes.Charged, -2f, 100, true);
            }
        }
        m_actor.SkillRelease = false;
    }
}
