/*
 * Drives a multi-phase boss through a ladder of flags. Each update, once ATB reaches 300 and no
 * decision is pending, the most advanced phase flag picks the branch, so earlier flags that are
 * still true are ignored. Two shuffled pools of six reinforcement types are spent three at a time
 * by ChaosSoulmancy and OrderSoulmancy whenever the boss stands alone. The pool totals (12, 9, 6,
 * 3) are what move the fight into each next phase. Health thresholds of 75%, 50% and 25% split
 * each phase into an opening half and a continued half, and every transition rebinds
 * Skill1Release, Skill2Release and Finisher before casting the Finisher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FinalGrimBehaviour : AIBehaviour
{
    /// <summary>
    /// After the pools are merged, the types still listed here are also in ChaosReinforcementList,
    /// and ChaosSoulmancy removes them from this list as it spends them.
    /// </summary>
    public List<CharacterTypes> OrderReinforcementList;
    public List<CharacterTypes> ChaosReinforcementList;

    /// <summary>
    /// Each phase has an opening flag, set by a pool-count check, and a Continued flag, set by a
    /// health threshold. They are only ever set to true, and BehaviourUpdate tests them from the
    /// fourth phase down.
    /// </summary>
    public bool secondPhase;
    public bool secondPhaseContinued;

    public bool thirdPhase;
    public bool thirdPhaseContinued;

    public bool fourthPhase;
    public bool fourthPhaseContinued;

    /// <summary>
    /// Makes the first non-summon turn a Skill2Release in phase one and in the continued half of
    /// the second phase. Every summon in those branches clears it, so the buff follows each new
    /// wave.
    /// </summary>
    public bool buffCasted;

    public FinalGrimBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));

        m_actor.AIAPDecision = true;

        OrderReinforcementList = new List<CharacterTypes>()
        {
          CharacterTypes.GrimApollonOrder,
            CharacterTypes.GrimDardanellesOrder,
            CharacterTypes.GrimLonginusOrder,
            CharacterTypes.GrimMjolnirOrder,
            CharacterTypes.GrimWinchesterOrder,
            CharacterTypes.GrimZulfiqarOrder,
        };

        // Both Soulmancy methods always take entries from index 0, so shuffling is what makes each
        // summon wave random.
        OrderReinforcementList.Shuffle();

        ChaosReinforcementList = new List<CharacterTypes>()
        {
            CharacterTypes.GrimApollonChaos,
            CharacterTypes.GrimDardanellesChaos,
            CharacterTypes.GrimLonginusChaos,
            CharacterTypes.GrimMjolnirChaos,
            CharacterTypes.GrimWinchesterChaos,
            CharacterTypes.GrimZulfiqarChaos,
        };

        ChaosReinforcementList.Shuffle();

        // The boss starts with BreakEndurance and EnduringSoul75. Later phase changes remove or
        // re-add these traits in step with each health threshold.
        m_actor.AddOrUpdateTraits(TraitTypes.BreakEndurance, -1f, 100);
        m_actor.AddOrUpdateTraits(TraitTypes.EnduringSoul75, -1f, 100);

    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Returning to Idle clears Decision, which is the only way a new action can be chosen
        // after one has been made.
        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        // Final stage: the boss spends the last three chaos entries when it is alone; otherwise it
        // attacks.
        if (fourthPhaseContinued)
        {
            if(ChaosReinforcementList.Count > 0 && BattleManager.Instance.Enemies.Count == 1)
            {
                ChaosSoulmancy();
            }
            else
            {
                // This runs once. Removing BreakEndurance makes the test false afterwards, so
                // Nebula and Inferno are bound the first time the boss is alone with an empty
                // pool.
                if(BattleManager.Instance.Enemies.Count == 1 && m_actor.Traits.ContainsKey(TraitTypes.BreakEndurance))
                {
                    m_actor.RemoveTraits(TraitTypes.BreakEndurance);
                    m_actor.States[StateTypes.Skill1Release] = new Nebula(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Skill2Release] = new Inferno(m_actor, OverdriveAlligntment.None);
                }
                var choice = UnityEngine.Random.Range(0,3);
                if (choice == 0)
                {
                    if(BattleManager.Instance.Enemies.Count == 1)
                    {
                        m_actor.SetState(StateTypes.Skill1Release);
                    }
                    else
                    {
                        // The Deathblow Barrage name is passed only while other enemies are on the
                        // field.
                        m_actor.SetState(StateTypes.Skill1Release, "d_Deathblow_Barrage");
                    }
                    // The end-of-update clamp lowers only positive values, so -500 survives it.
                    // The boss must then recharge 800 points instead of 300 before its next
                    // decision.
                    m_actor.CurrentATBPercentage = -500f;
                }
                else if(choice == 1)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                    m_actor.CurrentATBPercentage = -500f;
                }
                else
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
            }
        }
        else if (fourthPhase)
        {
            
            // Crossing 25% health swaps EnduringSoul25 for BreakEndurance and binds the final
            // skill set.
            if (m_actor.HealthPercentage <= 0.25)
            {
                fourthPhaseContinued = true;
                m_actor.RemoveTraits(TraitTypes.EnduringSoul25);
                m_actor.AddOrUpdateTraits(TraitTypes.BreakEndurance, -1f, 100);
                m_actor.States[StateTypes.Skill1Release] = new SpellBarrage(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Skill2Release] = new LegionRush(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Finisher] = new SolarFlare(m_actor, OverdriveAlligntment.None);
                m_actor.SetState(StateTypes.Finisher);
            }
            else
            {
                var choice = UnityEngine.Random.Range(0, 3);
                if (choice == 0)
                {
                    m_actor.SetState(StateTypes.Skill1Release);
                }
                else if (choice == 1)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                }
                else
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
            }
        }
        else if (thirdPhaseContinued)
        {
            // On entry this pool holds 6 entries, right after the merge. The first lone turn
            // summons it down to 3. The next lone turn, with exactly 3 left, starts the fourth
            // phase and keeps those three for fourthPhaseContinued.
            if (ChaosReinforcementList.Count > 0 && BattleManager.Instance.Enemies.Count == 1)
            {
                if (ChaosReinforcementList.Count == 3)
                {
                    fourthPhase = true;
                    m_actor.RemoveTraits(TraitTypes.BreakEndurance);
                    m_actor.States[StateTypes.Skill1Release] = new Pandemonium(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Skill2Release] = new SpectralGash(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Finisher] = new Nebula(m_actor, OverdriveAlligntment.None);
                    m_actor.SetState(StateTypes.Finisher);
                }
                else
                {
                    ChaosSoulmancy();
                }
            }
            else
            {
                var choice = UnityEngine.Random.Range(0, 3);
                if (choice == 0)
                {
                    m_actor.SetState(StateTypes.Skill1Release, "d_Deathblow_Barrage");
                    m_actor.CurrentATBPercentage = -500f;
                }
                else if (choice == 1)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                    m_actor.CurrentATBPercentage = -500f;
                }
                else
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
            }
        }

        else if (thirdPhase)
        {

            // Crossing 50% health moves the boss from EnduringSoul50 to EnduringSoul25 and
            // restores BreakEndurance.
            if (m_actor.HealthPercentage <= 0.5)
            {
                thirdPhaseContinued = true;
                m_actor.RemoveTraits(TraitTypes.EnduringSoul50);
                m_actor.AddOrUpdateTraits(TraitTypes.BreakEndurance, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.EnduringSoul25, -1f, 100);
                m_actor.States[StateTypes.Skill1Release] = new SpellBarrage(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Skill2Release] = new LegionRush(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Finisher] = new Nebula(m_actor, OverdriveAlligntment.None);
                m_actor.SetState(StateTypes.Finisher);
            }
            else
            {
                var choice = UnityEngine.Random.Range(0, 3);
                if (choice == 0)
                {
                    m_actor.SetState(StateTypes.Skill1Release);
                }
                else if (choice == 1)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                }
                else
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
            }
        }
        else if (secondPhaseContinued)
        {
            // The boss enters this branch with 9 entries, split 6 and 3. Summoning from whichever
            // pool still has 6 leaves 3 and 3. The next lone turn then sees exactly 6 and merges
            // the pools.
            if ((ChaosReinforcementList.Count > 0 || OrderReinforcementList.Count > 0) && BattleManager.Instance.Enemies.Count == 1)
            {
                if (ChaosReinforcementList.Count + OrderReinforcementList.Count == 6)
                {
                    // The merge copies the three order types into the chaos pool without clearing
                    // OrderReinforcementList. ChaosSoulmancy later removes them from both lists,
                    // which switches its announced name.
                    ChaosReinforcementList.AddMany(OrderReinforcementList);
                    ChaosReinforcementList.Shuffle();
                    thirdPhase = true;
                    m_actor.RemoveTraits(TraitTypes.BreakEndurance);
                    m_actor.States[StateTypes.Skill1Release] = new SolarFlare(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Skill2Release] = new Magma(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Finisher] = new Pandemonium(m_actor, OverdriveAlligntment.None);
                    m_actor.SetState(StateTypes.Finisher);
                }
                else
                {
                    buffCasted = false;
                    // Whichever pool still holds all six entries is the one that gets summoned
                    // from.
                    if (ChaosReinforcementList.Count == 6) {
                        ChaosSoulmancy();
                    }
                    else
                    {
                        OrderSoulmancy();
                    }

                }
            }
            else
            {
                if (!buffCasted)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                    buffCasted = true;
                }
                else
                {
                    var choice = UnityEngine.Random.Range(0, 1);
                    if (choice == 0)
                    {
                        m_actor.SetState(StateTypes.Skill1Release);
                        m_actor.CurrentATBPercentage = -500f;
                    }
                    else
                    {
                        m_actor.SetState(StateTypes.Finisher);
                    }
                }
            }
        }
        else if (secondPhase)
        {

            // Crossing 75% health swaps EnduringSoul75 for EnduringSoul50 and restores
            // BreakEndurance.
            if (m_actor.HealthPercentage <= 0.75)
            {
                secondPhaseContinued = true;
                m_actor.RemoveTraits(TraitTypes.EnduringSoul75);
                m_actor.AddOrUpdateTraits(TraitTypes.BreakEndurance, -1f, 100);
                m_actor.AddOrUpdateTraits(TraitTypes.EnduringSoul50, -1f, 100);
                m_actor.States[StateTypes.Skill1Release] = new LegionRush(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Skill2Release] = new FractureFortissimo(m_actor, OverdriveAlligntment.None);
                m_actor.States[StateTypes.Finisher] = new SpectralGash(m_actor, OverdriveAlligntment.None);
                m_actor.SetState(StateTypes.Finisher);
            }
            else
            {
                var choice = UnityEngine.Random.Range(0, 3);
                if (choice == 0)
                {
                    m_actor.SetState(StateTypes.Skill1Release);
                }
                else if (choice == 1)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                }
                else
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
            }
        }
        else
        {
            // The first lone turn finds 12 entries and summons three from a randomly chosen pool,
            // leaving 9. The next lone turn, seeing exactly 9, starts the second phase instead of
            // summoning again.
            if ((ChaosReinforcementList.Count > 0 || OrderReinforcementList.Count > 0) && BattleManager.Instance.Enemies.Count == 1)
            {
                if(ChaosReinforcementList.Count + OrderReinforcementList.Count == 9)
                {
                    secondPhase = true;
                    m_actor.RemoveTraits(TraitTypes.BreakEndurance);
                    m_actor.States[StateTypes.Skill1Release] = new Magma(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Skill2Release] = new SpectralGash(m_actor, OverdriveAlligntment.None);
                    m_actor.States[StateTypes.Finisher] = new Pandemonium(m_actor, OverdriveAlligntment.None);
                    m_actor.SetState(StateTypes.Finisher);
                }
                else
                {
                    buffCasted = false;
                    var choice = UnityEngine.Random.Range(0, 2);
                    if (choice == 0)
                    {
                        ChaosSoulmancy();
                    }
                    else
                    {
                        OrderSoulmancy();
                    }

                }
            }
            else
            {
                if(!buffCasted)
                {
                    m_actor.SetState(StateTypes.Skill2Release);
                    buffCasted = true;
                }
                else
                {
                    var choice = UnityEngine.Random.Range(0, 2);
                    if (choice == 0)
                    {
                        m_actor.SetState(StateTypes.Skill1Release);
                    }
                    else
                    {
                        m_actor.SetState(StateTypes.Attack);
                    }
                }
            }
        }
        Decision = true;

        // Dropping positive leftovers makes each wait for 300 start from zero, while the -500
        // penalties are kept.
        if (m_actor.CurrentATBPercentage > 0f)
        {
            m_actor.CurrentATBPercentage = 0f;
        }        
    }

    /// <summary>
    /// Summons the first three chaos entries behind the boss with a Barrier trait and removes them
    /// from the pool. Callers reach it only when 3 or 6 entries remain, because fewer would index
    /// past the end. A summoned type that is also in the order pool is removed there as well, and
    /// that switches the announced skill name to the fallen variant.
    /// </summary>
    public void ChaosSoulmancy()
    {
        bool removedFromOrderPool = false;
        AudioController.PlayVoice("VOICE_grim", "grim_laugh");
        for (int i = 0; i < 3; i++)
        {
            // Spawn x is 250 units along BackMultiplier from the boss, and z is a random value
            // between -30 and 0, so the three summons don't stack.
            var actor = BattleManager.Instance.SummonEnemyCharacter(ChaosReinforcementList[0], new Vector3(m_actor.Position.x + 250f * m_actor.BackMultiplier, 0f, UnityEngine.Random.Range(-30f, 0f)));
            actor.AddOrUpdateTraits(TraitTypes.Barrier, -1f, 100);
            if (OrderReinforcementList.Contains(ChaosReinforcementList[0]))
            {
                OrderReinforcementList.Remove(ChaosReinforcementList[0]);
                removedFromOrderPool = true;
            }
            ChaosReinforcementList.RemoveAt(0);
        }
        BattleManager.Instance.SpellActivateEffect(m_actor);
        AudioController.Play("resurrection01");
        BattleManager.Instance.ResurrectEffect(m_actor);
        BattleManager.Instance.ShowSkillName(removedFromOrderPool == true ? "d_Fallen_Soulmancy" : "d_Chaos_Soulmancy", m_actor.IsEnemy);
    }

    /// <summary>
    /// Performs the same three-summon spell for the order pool. It is only called before the merge,
    /// when the order pool holds 6 entries.
    /// </summary>
    public void OrderSoulmancy()
    {
        AudioController.PlayVoice("VOICE_grim", "grim_laugh");
        for (int i = 0; i < 3; i++)
        {
            var actor = BattleManager.Instance.SummonEnemyCharacter(OrderReinforcementList[0], new Vector3(m_actor.Position.x + 250f * m_actor.BackMultiplier, 0f, UnityEngine.Random.Range(-30f, 0f)));
            actor.AddOrUpdateTraits(TraitTypes.Barrier, -1f, 100);
            OrderReinforcementList.RemoveAt(0);
        }
        BattleManager.Instance.SpellActivateEffect(m_actor);
        AudioController.Play("resurrection01");
        BattleManager.Instance.ResurrectEffect(m_actor);
        BattleManager.Instance.ShowSkillName("d_Order_Soulmancy", m_actor.IsEnemy);
    }
}
