/*
 * Drives an enemy actor's turn choices: the constructor adds four extra states to the actor and
 * clears the battle manager's rotation flags, then BehaviourUpdate, installed as the State
 * callback, does its work on each call. It first adjusts break defence by whether the actor has
 * partners. It then carries out any pending clockwise or counter-clockwise formation rotation.
 * Finally, once ATB reaches 300 and no decision is pending, it picks a charge, formation switch,
 * prepared attack or combo from health and random rolls.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class WraithBehaviour :AIBehaviour {

    public bool isBerserk;
    public bool hasBerserked;
    public float switchTime;

    /// <summary>
    /// Registering these states here is what lets the SetState calls in BehaviourUpdate and the
    /// Preparation charge's AfterChargeState reach WraithChargeState and WraithAttackState, the
    /// latter being a SweepAside instance.
    /// </summary>
    public WraithBehaviour(Actor actor):base(actor) {
        State = new Action<float>(BehaviourUpdate);

        m_actor.States.Add(StateTypes.Break, new WraithBreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.WraithChargeState, new WraithChargeState(m_actor));
        m_actor.States.Add(StateTypes.WraithAttackState, new SweepAside(m_actor, OverdriveAlligntment.None));
        m_actor.AIAPDecision = true;

        isBerserk = false;
        hasBerserked = false;
        switchTime = 0;
        // Both rotation requests on the shared manager start cleared so a flag already set does
        // not trigger a rotation on the first update.
        BattleManager.Instance.isSwitchCW = false;
        BattleManager.Instance.isSwitchCCW = false;
    }

    public void BehaviourUpdate(float deltaTime) {
        var partners = m_actor.GetActors(true);
        if (partners.Count>1) {
        }
        else {
            // With GetActors(true) returning no more than one actor, Fragile is removed and the
            // break point is refilled to MaxBreakPoint on every call.
            if (m_actor.Traits.ContainsKey(TraitTypes.Fragile)) {
                m_actor.RemoveTraits(TraitTypes.Fragile);
            }
            m_actor.BreakPoint = m_actor.MaxBreakPoint;
        }

        if (BattleManager.Instance.isSwitchCW) {
            if (partners.Count > 1) {
                BattleManager.Instance.ShowSkillName("d_Mimic_Rotation", m_actor.IsEnemy);
                foreach (var act in partners) {
                    BattleManager.Instance.UseDeathblowEffect(act, Vector3.zero);
                    AudioController.Play("deathblow_charge");
                }
                // Clockwise rotation pivots on the first partner, and the request flag is cleared
                // afterwards so one request gives one rotation.
                BattleManager.Instance.SwitchFormation(true,partners[0]);
            }

            BattleManager.Instance.isSwitchCW = false;
        }
        else if (BattleManager.Instance.isSwitchCCW) {
            if (partners.Count > 1) {
                BattleManager.Instance.ShowSkillName("d_Mimic_Rotation", m_actor.IsEnemy);
                AudioController.Play("deathblow_charge");
                foreach (var act in partners) {
                    BattleManager.Instance.UseDeathblowEffect(act, Vector3.zero);
                }
                // Counter-clockwise rotation pivots on the last partner instead of the first.
                BattleManager.Instance.SwitchFormation(false,partners[partners.Count-1]);
                BattleManager.Instance.isSwitchCCW = false;
            }
        }

        // Returning to Idle ends the previous decision; until then Decision stays true and the
        // early return below blocks new actions even with full ATB.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle]) {
            Decision = false;
        }

        if(Decision || m_actor.CurrentATBPercentage < 300f) {
            return;
        }
        // At or below 90% health the choice depends on partners. Random.Range(0, 100) yields 0 to
        // 99, so 0–45 (46%) switches formation, 46–80 (35%) charges into WraithAttackState and
        // 81–99 (19%) starts a combo.
        if (m_actor.HealthPercentage <= 0.9f) {
            var otherActors = m_actor.GetActors(true);
            if(otherActors.Count == 1) {
                m_actor.SetState(StateTypes.WraithChargeState);
            }
            else {

                int randomValue = UnityEngine.Random.Range(0, 100);
                if (randomValue <= 45) {
                    BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
                    BattleManager.Instance.ShowSkillName("d_Protection", m_actor.IsEnemy);
                    BattleManager.Instance.SwitchFormation(false,m_actor);
                    int randoms2 = UnityEngine.Random.Range(0, 100);
                    // Values 0 to 50 are 51 of the 100 possible, giving a 51% chance of a second
                    // switch around the last partner.
                    if(randoms2 <= 50) {
                        BattleManager.Instance.SwitchFormation(false, otherActors[otherActors.Count-1]);
                    }
                    m_actor.SideStepDelay = 0;

                }
                else if (randomValue <= 80) {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.WraithAttackState;
                    m_actor.SetState(StateTypes.Preparation);
                }
                else {
                    m_actor.SetState(StateTypes.Combo);
                }

            }



            // Committing the decision and zeroing ATB means the gauge must climb back to 300
            // before the next choice.
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }
        else {
            // Above 90% health, 0–50 (51%) prepares the WraithAttackState charge and 51–99 (49%)
            // starts a combo.
            int randomValue = UnityEngine.Random.Range(0, 100);
            if (randomValue <= 50) {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.WraithAttackState;
                m_actor.SetState(StateTypes.Preparation);
            }
            else {
                m_actor.SetState(StateTypes.Combo);
            }
            Decision = true;
            m_actor.CurrentATBPercentage = 0;
        }

    }

}
