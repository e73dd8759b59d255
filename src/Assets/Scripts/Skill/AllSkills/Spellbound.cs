/*
 * Gives every other ally of the caster an immediate turn. The initializer schedules this, one ally
 * per second, on a DOTween sequence. Each ally is filled to a full ATB gauge and told to start a
 * skill. The sequence is kept in the battle manager's SkillSequenceList until its last callback
 * takes it out.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class Spellbound : SkillReleaseState
{
    public Spellbound(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Spellbound";

        IsRechargingBP = false;
        Cost = 3;
        CastTime = 4f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        BattleManager.Instance.SpellboundEffect(m_actor, Vector3.zero);
        AudioController.Play("spellbound");

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.ghostingEnabled = true;

        MagicAssault();
    }
    /// <summary>
    /// Left empty because everything is scheduled in the initializer, so per-frame updates do
    /// nothing for this skill.
    /// </summary>
    protected override void Release(float deltaTime)
    {
    }
    public void MagicAssault()
    {
        List<Actor> allies = m_actor.GetActors(true);
        Sequence seq = DOTween.Sequence();
        BattleManager.Instance.SkillSequenceList.Add(seq);

        for (int a = 0; a < allies.Count; a++)
        {
            if (allies[a] == m_actor)
                continue;

            // Copied per iteration so each callback reads its own index instead of the shared loop
            // variable's final value.
            int i = a;

            seq.AppendCallback(delegate {
                if (i < allies.Count)
                {
                    // Allies already casting are skipped, so an in-progress cast is not
                    // interrupted. The others get their ATB set to 100 and SkillOffenseInput
                    // called at once.
                    if (allies[i] != null && !allies[i].IsCasting)
                    {
                        allies[i].CurrentATBPercentage = 100f;
                        allies[i].SkillOffenseInput();
                        BattleManager.Instance.SpellboundEffect(allies[i], Vector3.zero);
                    }
                }
            });

            // One second between allies. With the caster and three others, callbacks fire at 0, 1
            // and 2 s, and the sequence removes itself at 3 s.
            seq.AppendInterval(1f);
        }

        seq.AppendCallback(delegate {
            BattleManager.Instance.SkillSequenceList.Remove(seq);
        });

        seq.Play();
    }
}
