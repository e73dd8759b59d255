/*
 * Drives a summoner boss that reacts to which party member hit it last. At construction it picks
 * two different party slots from 0-2. While three allies are present, a hit from the golemTrigger
 * slot leads to a Bee summon, a hit from the drakeTrigger slot to a Drake summon, and a hit from
 * anyone else to a Wolf summon. Each turn it may shift phase and may cast skills at lower health.
 * It gains Aegis once below 33% health and otherwise summons. Each summon runs through Preparation
 * with AfterChargeState set first.
 */
using UnityEngine;
using DG.Tweening;

public class MicenaBehaviourBackup : AIBehaviour
{
    private int golemTrigger;
    private int drakeTrigger;
    private Actor CheckAllyAttacker;

    public MicenaBehaviourBackup(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Break, new MicenaBreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.MicenaWolfState, new SummonWolf(m_actor, OverdriveAlligntment.None));
        m_actor.States.Add(StateTypes.MicenaDrakeState, new SummonDrake(m_actor, OverdriveAlligntment.None));
        m_actor.States.Add(StateTypes.MicenaBeeState, new SummonBee(m_actor, OverdriveAlligntment.None));

        m_actor.AIAPDecision = true;
        golemTrigger = Random.Range(0,3);
        drakeTrigger = Random.Range(0,3);
        // Only drakeTrigger is rerolled, which keeps the two slots distinct. For example, golem 1
        // with drake rolling 1 and then 2 gives slots 1 and 2, leaving slot 0 as the Wolf trigger.
        while(golemTrigger == drakeTrigger)
        {
            drakeTrigger = Random.Range(0,3);
        }

        Debug.Log("golemTrigger: " + golemTrigger);
        Debug.Log("drakeTrigger: " + drakeTrigger);
        Debug.Log("Breakpoint? " + m_actor.BreakPoint);
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // This is captured on every update, so SummonMonster sees the latest ally attacker when
        // the turn is taken.
        CheckAllyAttacker = BattleManager.Instance.CurrentAllyAttacker;
        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // A single roll from 0 to 99 drives several separate checks, so low rolls trigger more of
        // them. For example, r=40 at 40% health shifts phase, then calls SetState with Skill1Cast
        // and then Skill2Cast.
        int r = Random.Range(0, 100);

        //Main loop of AI
        if(r < 75)
        {
            PhaseShift();
        }
        // Several SetState calls can run in one update, in this order. The Skill1 condition is
        // checked again below to skip summoning on turns that cast it.
        if(r < 65 && m_actor.HealthPercentage < 0.65f)
        {
            m_actor.SetState(StateTypes.Skill1Cast);
            Debug.Log("Skill 1");
        }
        if(r < 55 && m_actor.HealthPercentage < 0.45f)
        {
            m_actor.SetState(StateTypes.Skill2Cast);
            Debug.Log("Skill 2");
        }
        // Aegis is added with duration -1. While it is present this branch is skipped, so a turn
        // below 33% health falls through to the summon check.
        if(m_actor.HealthPercentage < 0.33f && !m_actor.Traits.ContainsKey(TraitTypes.Aegis))
        {
            BattleManager.Instance.ShowSkillName("d_Soul_Shield", m_actor.IsEnemy);
            m_actor.AddOrUpdateTraits(TraitTypes.Aegis, -1f, 100, false);
        }
        else if(!(r < 65 && m_actor.HealthPercentage < 0.65f))
        {   
            SummonMonster();
        }

        m_actor.CurrentATBPercentage = 0f;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }

    public void SummonMonster()
    {
        Debug.Log("Who hit me? " + CheckAllyAttacker);
        // With exactly three allies, the stored slot indices pick the party members directly. Any
        // other count uses the fallback below.
        if(BattleManager.Instance.Allies.Count == 3)
        {
            // A hit from this slot leads to MicenaBeeState.
            if(CheckAllyAttacker == BattleManager.Instance.Allies[golemTrigger]) //Golem
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaBeeState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            if(CheckAllyAttacker == BattleManager.Instance.Allies[drakeTrigger]) //Drake
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaDrakeState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else  //Wolf
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaWolfState;
                m_actor.SetState(StateTypes.Preparation);
            }
        }
        else
        {
            Debug.Log("An ally has died");
            // When rng is 0-49 (half the time), the summon is an even pick among the three types.
            // Otherwise the Absorb traits decide, checked Bee first, then Drake, with Wolf as the
            // default.
            int rng = Random.Range(0, 100);
            if(rng < 50)
            {
                int luckyTrigger = Random.Range(0, 3); // 0 - 2
                if(luckyTrigger == 2) //Golem
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaBeeState;
                    m_actor.SetState(StateTypes.Preparation);
                }
                else
                if(luckyTrigger == 1) //Drake
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaDrakeState;
                    m_actor.SetState(StateTypes.Preparation);
                }
                else  //Wolf
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaWolfState;
                    m_actor.SetState(StateTypes.Preparation);
                }
            }
            else
            if(m_actor.Traits.ContainsKey(TraitTypes.AbsorbBee))
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaBeeState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            if(m_actor.Traits.ContainsKey(TraitTypes.AbsorbDrake))
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaDrakeState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaWolfState;
                m_actor.SetState(StateTypes.Preparation);
            }
        }
    }

    public void PhaseShift()
    {
        // luckyTrigger from 0 to 2 picks one of three phases with equal chance. Each phase gives
        // its matching Absorb trait duration 999, sets the other two to 0, and adds one buff with
        // duration 15: Armored, Charged or Haste.
        int luckyTrigger = Random.Range(0, 3);

        Debug.Log("Breakpoint Check: " + m_actor.BreakPoint);

        if(luckyTrigger == 0)
        {
            BattleManager.Instance.ShowSkillName("Stoneskin", m_actor.IsEnemy);
            AudioController.Play("deathblow_charge");
            m_actor.SpineColor = new Color32(255, 0, 0, 255); //Rage
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbBee, 999f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbDrake, 0f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbWolf, 0f, 100, false); 

            m_actor.AddOrUpdateTraits(TraitTypes.Armored, 15f, 100, false); 
        }
        else
        if(luckyTrigger == 1)
        {
            BattleManager.Instance.ShowSkillName("Dragonheart", m_actor.IsEnemy);
            AudioController.Play("deathblow_charge");
            m_actor.SpineColor = new Color32(0,255, 0, 255); //Green
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbBee, 0f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbDrake, 999f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbWolf, 0f, 100, false); 

            m_actor.AddOrUpdateTraits(TraitTypes.Charged, 15f, 100, false); 
        }
        else
        {
            BattleManager.Instance.ShowSkillName("Wolf's Fang", m_actor.IsEnemy);
            AudioController.Play("deathblow_charge");
            m_actor.SpineColor = new Color32(0,0,255, 255); //Blue 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbBee, 0f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbDrake, 0f, 100, false); 
            m_actor.AddOrUpdateTraits(TraitTypes.AbsorbWolf, 999f, 100, false); 

            m_actor.AddOrUpdateTraits(TraitTypes.Haste, 15f, 100, false); 
        }
    }
}
