/*
 * Plays Skill1 once and returns to Idle when it ends. Each frame the update checks the actor's
 * SkillRelease flag. When the flag is set, the actor shows a berserk effect, damages each opposing
 * actor, and summons spirit reinforcements chosen by its health. It then clears the flag, so one
 * release produces one burst.
 */
using UnityEngine;
using System.Collections.Generic;
using DORROLIXNetwork;
using DG.Tweening;
using QuameVio;

public class MicenaSummonState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public MicenaSummonState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = MicenaSummonInitialize;
        State = MicenaSummon;
    }

    protected void MicenaSummonInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected void MicenaSummon(float deltaTime)
    {
        if(m_actor.SkillRelease)
        {
            BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);

            // Walking from the end keeps the remaining indices valid should an actor drop out of
            // this list during GetDamage.
            List<Actor> listActor = m_actor.GetActors(false);
            for (int idx = listActor.Count - 1; idx >= 0; idx--)
            {
                // The modifiers are set on the attacker, not on the target, so every hit in the
                // loop uses the same knockback and motion values.
                m_actor.KnockbackModifier = 1000f;
                m_actor.MotionModifier = 1;
                listActor[idx].GetDamage(m_actor, 0.1f, false, true, AttackType.Magic);
            }

            // There are three health tiers. Below 0.5 one SpiritDrake appears, from 0.5 up to
            // below 0.7 one SpiritWolf, and otherwise two SpiritBees; at 0.6, for example, a wolf
            // appears. Every summon spawns 500 units to the actor's right on the same y and z.
            if(m_actor.HealthPercentage < 0.5f)
            {
                AudioController.Play("spiritdrake");

                Actor summon = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SpiritDrake,
                    new Vector3(m_actor.Position.x + 500f, m_actor.Position.y, m_actor.Position.z));
                summon.IsReinforcement = true;
                // Each summon is marked as a reinforcement and put straight into Idle.
                summon.SetState(StateTypes.Idle);
            }
            else if(m_actor.HealthPercentage < 0.7f)
            {
                AudioController.Play("spiritwolf");

                Actor summon = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SpiritWolf,
                    new Vector3(m_actor.Position.x + 500f, m_actor.Position.y, m_actor.Position.z));
                summon.IsReinforcement = true;
                summon.SetState(StateTypes.Idle);
            }
            else
            {
                 AudioController.Play("spiritbee");

                Actor summon = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SpiritBee,
                    new Vector3(m_actor.Position.x + 500f, m_actor.Position.y, m_actor.Position.z));
                Actor summon2 = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.SpiritBee,
                    new Vector3(m_actor.Position.x + 500f, m_actor.Position.y, m_actor.Position.z));

                summon.IsReinforcement = true;
                summon.SetState(StateTypes.Idle);
                summon2.IsReinforcement = true;
                summon2.SetState(StateTypes.Idle);
            }

            m_actor.SkillRelease = false;
        }
    }
}
