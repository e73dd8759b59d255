/*
 * Triggers a chain of ally skills: when this skill starts, each other ally of the caster that has
 * a Skill1Release state is put into that state in turn, with a random pause between them. All of
 * the work is scheduled from the initializer on one DOTween sequence. The base Release is not
 * overridden here. The sequence is held in the battle manager's shared SkillSequenceList while it
 * runs, and its own last callback removes it.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class SpellBarrage : SkillReleaseState
{
    public SpellBarrage(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Spell_Storm";

        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        BattleManager.Instance.SpellboundEffect(m_actor, Vector3.zero);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.ghostingEnabled = true;

        AllOutAttack();
    }
    public void AllOutAttack()
    {
        List<Actor> allies = m_actor.GetActors(true);
        Sequence seq = DOTween.Sequence();
        BattleManager.Instance.SkillSequenceList.Add(seq);

        // Half-second lead-in before the first ally is triggered.
        seq.AppendInterval(0.5f);

        for (int a = 0; a < allies.Count; a++)
        {
            if (allies[a] == m_actor)
                continue;

            // Per-iteration copy, because a for-loop variable is shared by every closure and would
            // hold its final value by the time the callbacks run.
            int i = a;

            seq.AppendCallback(delegate {
                if (i < allies.Count)
                {
                    // Allies without a Skill1Release state are passed over silently; SetState is
                    // only called for a state the ally actually has.
                    if (allies[i] != null && allies[i].States.ContainsKey(StateTypes.Skill1Release))
                    {
                        BattleManager.Instance.SpellActivateEffect(allies[i]);
                        allies[i].SetState(StateTypes.Skill1Release);
                    }
                }
            });

            // With the caster and two allies, the run lasts 0.5 s plus two pauses of 0.5 to 2 s
            // each, so 1.5 to 4.5 s before the sequence removes itself.
            seq.AppendInterval(UnityEngine.Random.Range(0.5f, 2f));
        }

        seq.AppendCallback(delegate {
            BattleManager.Instance.SkillSequenceList.Remove(seq);
        });

        seq.Play();
    }
}
