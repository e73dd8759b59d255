/*
 * Boss AI that acts when its ATB reaches 100 and the Decision latch, cleared on return to Idle, is
 * open. Each turn it first expels any debuff and grants itself Haste. Below 65% health it uses a
 * shockwave (Skill2Cast or Skill3Cast) if one is armed; otherwise it has a 30 in 100 chance of
 * Skill1Cast, else a camera-focused combo. usedShockwave disarms the shockwave after use, and the
 * eight threshold flags re-arm it once per health mark crossed.
 */
using System;
using UnityEngine;

public class ThronePartABehaviour : AIBehaviour
{
    private bool usedShockwave = false;
    private bool shockwave50flag;
    private bool shockwave40flag;
    private bool shockwave35flag;
    private bool shockwave30flag;
    private bool shockwave25flag;
    private bool shockwave15flag;
    private bool shockwave10flag;
    private bool shockwave05flag;

    public ThronePartABehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, (BehaviourState)new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, (BehaviourState)new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Drawn on every update, even when the guard below returns; values 0 to 29 pick
        // Skill1Cast.
        int rand = UnityEngine.Random.Range(0, 100);

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        if (Decision || m_actor.CurrentATBPercentage < 100f) return;

        // Debuffs are cleared before the choice, so every turn taken while debuffed also refreshes
        // Haste.
        if (m_actor.HasDebuff)
        {
            AudioController.Play("heal01");
            BattleManager.Instance.DispelEffect(m_actor);
            BattleManager.Instance.ShowSkillName("d_Expel", m_actor.IsEnemy);
            m_actor.AddOrUpdateTraits(TraitTypes.Haste, 10, 100);
            m_actor.RemoveTraits(false);
        }

        if (usedShockwave)
        {
            // Each flag lets its mark re-arm only once. A drop from 55% to 32% in one hit trips
            // the 50, 40 and 35 checks in the same pass, setting all three flags but re-arming a
            // single shockwave, so those marks are spent together.
            if (m_actor.HealthPercentage <= 0.5 && !shockwave50flag)
            {
                usedShockwave = false;
                shockwave50flag = true;
            }
            if (m_actor.HealthPercentage <= 0.4 && !shockwave40flag)
            {
                usedShockwave = false;
                shockwave40flag = true;
            }
            if (m_actor.HealthPercentage <= 0.35 && !shockwave35flag)
            {
                usedShockwave = false;
                shockwave35flag = true;
            }
            if (m_actor.HealthPercentage <= 0.3 && !shockwave30flag)
            {
                usedShockwave = false;
                shockwave30flag = true;
            }
            if (m_actor.HealthPercentage <= 0.25 && !shockwave25flag)
            {
                usedShockwave = false;
                shockwave25flag = true;
            }
            if (m_actor.HealthPercentage <= 0.15 && !shockwave15flag)
            {
                usedShockwave = false;
                shockwave15flag = true;
            }
            if (m_actor.HealthPercentage <= 0.1 && !shockwave10flag)
            {
                usedShockwave = false;
                shockwave10flag = true;
            }
            if (m_actor.HealthPercentage <= 0.05 && !shockwave05flag)
            {
                usedShockwave = false;
                shockwave05flag = true;
            }
        }

        if (!usedShockwave && m_actor.HealthPercentage <= 0.65f)
        {
            // Values run 0 to 9, so Skill3Cast and Skill2Cast each get 5 of 10 outcomes.
            int shockwaveRand = UnityEngine.Random.Range(0, 10);
            if (shockwaveRand < 5)
            {

                m_actor.SetState(StateTypes.Skill3Cast);
            }
            else
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            usedShockwave = true;
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }
        else if (rand < 30)
        {
            m_actor.SetState(StateTypes.Skill1Cast);
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }
        else
        {
            // The combo branch sets neither Decision nor ATB itself; the shared tail below spends
            // the turn for it.
            m_actor.SetState(StateTypes.Combo);
            CameraFocusOnActor.Instance.SetActor(m_actor, -100, true);
        }

        



     
        Decision = true;
        m_actor.CurrentATBPercentage = 0;
        BattleManager.Instance.CurrentAttacker = m_actor;

    }

}
