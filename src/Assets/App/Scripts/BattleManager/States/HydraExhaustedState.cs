/*
 * Keeps an exhausted hydra in break mode while it tries to summon help. Entry zeroes ATB, refills
 * break points, sets the recharge rate to 100, and starts a 10-second summon timer and a 1-second
 * voice timer. It also plays a flinch animation whose end clears break mode, sets the rate to 200
 * and returns to Idle. Each frame the update leaves for Staggered if the hydra is sealed.
 * Otherwise it ticks both timers and reports cast progress while two or fewer enemies are present.
 */
using UnityEngine;
using System;

public class HydraExhaustedState : BehaviourState
{
    private RGTimer m_castTimer;
    private float m_skillCastTime;

    private RGTimer m_delayTimer;
    private float m_soundDelay;

    public HydraExhaustedState(Actor actor) : base(actor)
    {
        IsRechargingBP = true;

        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize(params object[] parameters)
    {
        m_actor.CurrentATBPercentage = 0;
        m_actor.BreakPointRechargeRate = 100;
        m_actor.BreakPoint = m_actor.MaxBreakPoint;
        BattleManager.Instance.SetBreakMode(true);

        m_actor.RemoveTraits(TraitTypes.MagicVulnerability);

        m_skillCastTime = 10;
        m_castTimer = new RGTimer(m_skillCastTime, SummonReinforcement);
        m_castTimer.Start();

        m_soundDelay = 1f;
        m_delayTimer = new RGTimer(m_soundDelay, PlaySoundLoop);
        m_delayTimer.Start();

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Flinch,
            () =>
            {
                Debug.Log("Recovered from exhausted to idle");
                m_actor.BreakPoint = m_actor.MaxBreakPoint;
                BattleManager.Instance.SetBreakMode(false);
                m_actor.SetState(StateTypes.Idle, new object[] { });

                m_actor.BreakPointRechargeRate = 200;
            });
    }

    protected void Break(float deltaTime)
    {
        // A Seal trait interrupts the summon: the state is left before any timer ticks on this
        // frame.
        if (m_actor.Traits.ContainsKey(TraitTypes.Seal))
        {
            m_actor.SetState(StateTypes.Staggered, new object[] { });
            return;
        }

        m_castTimer.Update(deltaTime);
        m_delayTimer.Update(deltaTime);

        if (BattleManager.Instance.Enemies.Count <= 2)
        {
            // Progress runs from 0 to 1: with 4 seconds remaining, (10 - 4) / 10 gives 0.6.
            m_actor.OnCast.Call((m_skillCastTime - m_castTimer.TimeRemaining) / m_skillCastTime);
        }
    }

    public void PlaySoundLoop()
    {
        Debug.Log("voice play!");
        AudioController.Play("hydra_summon");
    }

    public void SummonReinforcement()
    {
        // The enemy count is checked again at release, so nothing spawns if more than two enemies
        // are present when the timer fires.
        if (BattleManager.Instance.Enemies.Count <= 2)
        {
            m_actor.OnCastReleased.Call();
            AudioController.Stop("hydra_summon");
            AudioController.Play("hydra_spit");

            Actor minion = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.HydraSpawn, new Vector3(BattleManager.Instance.EnemySideStepMax + 500, 0, -30), new Vector3(BattleManager.Instance.EnemySideStepMin, 0, -30));
            minion.IsReinforcement = true;
        }
    }
}
