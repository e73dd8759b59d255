/*
 * Picks what an actor does on waking, based on its character type, and switches to it from the
 * initializer. Enemies lose their ATB charge on entry. Nothing is chosen while the actor has no
 * health or break mode is still on, and any type not listed falls back to Idle. The per-frame
 * update is empty, so all exits come from the initializer or from animation callbacks.
 * WraithBreakState enters this state after it clears break mode.
 */
using UnityEngine;

public class WakeUpAttackState : BehaviourState
{
    public WakeUpAttackState(Actor actor)
        : base(actor)
    {
        IsRechargingBP = false;
        StateInitializer = WakeUpAttackInitialize;
        State = WakeUpAttack;
    }

    protected void WakeUpAttackInitialize(params object[] parameters)
    {
        if (m_actor.IsEnemy)
        {
            // Enemies restart from an empty ATB gauge after waking.
            m_actor.CurrentATBPercentage = 0f;
        }

        // Dead actors, and actors entering while break mode is still active, take no action and
        // stay in this state.
        if (m_actor.Health > 0 && !BattleManager.Instance.BreakMode)
        {
            if (m_actor.BaseStats.CharacterType == CharacterTypes.Orc)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Pendekar)
            {
                // Plays the perfect-block animation once, then attacks.
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock, StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Werewolf)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Wolfman)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Hydra)
            {
                m_actor.SetState(StateTypes.Combo);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Wraith)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Paladin)
            {
                m_actor.SetState(StateTypes.PaladinChargeState);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.PaladinIria)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.DarkPaladin)
            {
                m_actor.SetState(StateTypes.Combo);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Sniper)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Micena)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.CaptainSoldierShieldBBoss)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.CaptainSoldierSpellABoss)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.CrystalGolem)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.GigaGolem)
            {
                m_actor.SetState(StateTypes.Combo);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Minotaur)
            {
                m_actor.SetState(StateTypes.Combo);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Ogre)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.SkeletonBrideBoss)
            {
                m_actor.SetState(StateTypes.Combo);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.WillowBoss)
            {
                m_actor.SetState(StateTypes.Attack);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartA)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartB)
            {
                m_actor.SetState(StateTypes.Finisher);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartC)
            {
                // Plays the victory animation, then the finisher.
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Victory, delegate ()
                {
                    m_actor.SetState(StateTypes.Finisher);
                });
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.SquireBoss)
            {
                // Sets ATB to 300 percent and adds Magemind with duration 10 before casting skill
                // 1.
                m_actor.CurrentATBPercentage = 300f;
                m_actor.AddOrUpdateTraits(TraitTypes.Magemind, 10f, 100, false);
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            else if (
                m_actor.BaseStats.CharacterType == CharacterTypes.Grim ||
                m_actor.BaseStats.CharacterType == CharacterTypes.Grim2 ||
                m_actor.BaseStats.CharacterType == CharacterTypes.Grim3
            )
            {
                // The three Grim variants refill ATB to 300 percent and then idle.
                m_actor.CurrentATBPercentage = 300f;
                m_actor.SetState(StateTypes.Idle);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.GoldManticore)
            {
                // Restores the default animation speed before idling.
                m_actor.m_spineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
                m_actor.SetState(StateTypes.Idle);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.CaptainSoldierSpellBBoss)
            {
                // Adds Magemind and Steadfast, both with duration 10, before casting skill 3.
                m_actor.AddOrUpdateTraits(TraitTypes.Magemind, 10f, 100, false);
                m_actor.AddOrUpdateTraits(TraitTypes.Steadfast, 10f, 100, true);
                m_actor.SetState(StateTypes.Skill3Cast);
            }
            else
            {
                // Default for every character type not listed above.
                m_actor.SetState(StateTypes.Idle);
            }
        }
    }

    protected void WakeUpAttack(float deltaTime)
    {

    }
}
