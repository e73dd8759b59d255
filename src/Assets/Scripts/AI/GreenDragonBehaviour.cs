/*
 * Controls the Green Dragon, whose behaviour splits at 70% health. Above that line it hands a 0 to
 * 60 range and Finisher to GetRandomAction. At or below it, the dragon gains a permanent
 * AntiSuperBreaker trait and issues basic inputs whenever the gauge reaches a random threshold of
 * 100, 200 or 300. Once the gauge falls under 100 it turns Fragile and casts Skill1.
 */
using UnityEngine;

public class GreenDragonBehaviour : AIBehaviour
{
	private int currentAPDecision;

	public GreenDragonBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.AIAPDecision = true;
		currentAPDecision = (UnityEngine.Random.Range (0, 3) + 1) * 100;
	}

	public void BehaviourUpdate (float deltaTime)
	{

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 100) {
			return;
		}

		if (m_actor.HealthPercentage <= 0.7) {
			if (!m_actor.Traits.ContainsKey (TraitTypes.AntiSuperBreaker)) {
				// A duration of -1 is used for the trait, and the ContainsKey check adds it only
				// once.
				m_actor.AddOrUpdateTraits (TraitTypes.AntiSuperBreaker, -1f, 100, false);
			}
			if (m_actor.CurrentATBPercentage >= currentAPDecision) {
				currentAPDecision = 0;
				Debug.Log ("Current AP:" + m_actor.CurrentATBPercentage);
				m_actor.BasicInput ();
				// The gauge is read after BasicInput; the cast and the new threshold only happen
				// once it has dropped below 100.
				if (m_actor.CurrentATBPercentage < 100) {
					BattleManager.Instance.FragileTraitVFX (m_actor);
					AudioController.Play ("fragile");
					m_actor.AddOrUpdateTraits (TraitTypes.Fragile, 5, 100, true);
					m_actor.SetState (StateTypes.Skill1Cast);
					Decision = true;
					currentAPDecision = (UnityEngine.Random.Range (0, 3) + 1) * 100;
					Debug.Log ("New AP Decision" + currentAPDecision);
				}
			}
		} else {
			m_actor.SetState (GetRandomAction (0, 60, StateTypes.Finisher));
		}
		// This line runs for both health branches, so in the low-health branch the flag is set
		// even when the threshold was not yet reached.
		Decision = true;
		BattleManager.Instance.CurrentAttacker = m_actor;
	}
}
