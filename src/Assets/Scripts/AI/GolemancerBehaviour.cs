/*
 * Drives the Golemancer's turns, acting at 100 ATB or more once a randomly chosen threshold of
 * 100, 200 or 300 is reached. If any other actor returned by GetActors(true) is at zero health, it
 * casts Skill1 and empties its gauge. Otherwise it issues a basic input and rolls a new threshold
 * depending on the gauge that remains.
 */
using UnityEngine;

public class GolemancerBehaviour : AIBehaviour
{
	public bool HaveSpawnedCrystaling;
	private int currentAPDecision;

	public GolemancerBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		HaveSpawnedCrystaling = false;
		m_actor.States.Add (StateTypes.Parry, new ParryState (m_actor));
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

		var enemylist = m_actor.GetActors (true);
		bool alone = false;
		// The flag is set by any other listed actor at exactly zero health, not by the list being
		// empty.
		for (int i = 0; i < enemylist.Count; i++) {
			if (enemylist [i] != m_actor && enemylist [i].HealthPercentage == 0) {
				alone = true;
			}
		}
		if (alone) {
			Debug.Log ("alone!");
			m_actor.SetState (StateTypes.Skill1Cast);
			m_actor.CurrentATBPercentage = 0;
			Decision = true;
		} else if (m_actor.CurrentATBPercentage >= currentAPDecision) {
			// The threshold is zeroed before BasicInput. If the gauge is still 200 or more
			// afterwards, it stays 0, so the next update with at least 100 ATB acts again straight
			// away.
			currentAPDecision = 0;
			Debug.Log ("Current AP:" + m_actor.CurrentATBPercentage);
			m_actor.BasicInput ();
			if (m_actor.CurrentATBPercentage < 200)
			{
				currentAPDecision = (UnityEngine.Random.Range (0, 3) + 1) * 100;
				Debug.Log ("New AP Decision" + currentAPDecision);
			}
			return;
		}
	}
}
