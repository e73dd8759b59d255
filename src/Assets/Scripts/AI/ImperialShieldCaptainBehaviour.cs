/*
 * Runs an Imperial Shield Captain whose health-triggered summons are checked on every update,
 * before the ATB gate. That makes them happen as soon as health crosses a line, whatever the
 * gauge. At 300 ATB it either commands or charges into a Combo when it has company, and buffs
 * itself with Haste or charges when it is alone.
 */
using UnityEngine;

public class ImperialShieldCaptainBehaviour : AIBehaviour
{

	/// <summary>
	/// These are one-shot flags, so each summoning event happens once per fight.
	/// </summary>
	bool haveSpawnedReinforcement = false;
	bool haveSpawnedTroop = false;

	public ImperialShieldCaptainBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Parry, new ParryState (m_actor));
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.States.Add (StateTypes.ImperialShieldCaptainCommandState, new ImperialShieldCaptainCommandState (m_actor));
		m_actor.States.Add (StateTypes.ImperialShieldCaptainBuffState, new ImperialShieldCaptainBuffState (m_actor));
		m_actor.AIAPDecision = true;
	}

	public void BehaviourUpdate (float deltaTime)
	{

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		// Below 50%, the first branch always matches, so the else-if troop summon can never run
		// afterwards. If health drops from above 80% straight under 50%, the archer is never
		// summoned.
		if (m_actor.HealthPercentage < 0.5f) {
			if (!haveSpawnedReinforcement) {
				haveSpawnedReinforcement = true;
				AudioController.Play ("generic_buff");
				BattleManager.Instance.ShowSkillName ("d_Rebellion", m_actor.IsEnemy);
				BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.SoldierMeleeB, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), false, 0);
				BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.SoldierMeleeB, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), false, 0);
				BattleManager.Instance.SwitchFormation (false, m_actor);
			}
		} else if (m_actor.HealthPercentage < 0.8f && !haveSpawnedTroop) {
			haveSpawnedTroop = true;
			AudioController.Play ("generic_buff");
			BattleManager.Instance.ShowSkillName ("d_Rebellion", m_actor.IsEnemy);
			BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.CaptainSoldierBowB, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), false, 0);
			BattleManager.Instance.SwitchFormation (true, m_actor);
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}

		// With more than one enemy, rolls 61 to 99 (39%) use the command state and the rest charge
		// into a Combo.
		if (BattleManager.Instance.Enemies.Count > 1) {
			int rand = UnityEngine.Random.Range (0, 100);
			if (rand > 60) {
				m_actor.SetState (StateTypes.ImperialShieldCaptainCommandState);
			} else {
				((ChargeState)m_actor.States [StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
				m_actor.SetState (StateTypes.Preparation);	
			}
		} else {
			// When alone, it casts the buff while Haste is missing and otherwise charges into a
			// Combo.
			if (!m_actor.Traits.ContainsKey (TraitTypes.Haste)) {
				m_actor.SetState (StateTypes.ImperialShieldCaptainBuffState);
			} else {
				((ChargeState)m_actor.States [StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
				m_actor.SetState (StateTypes.Preparation);	
			}
		}
		m_actor.CurrentATBPercentage = 0;
		Decision = true;

	}
}
