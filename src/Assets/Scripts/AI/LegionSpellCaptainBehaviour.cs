/*
 * Runs a Legion spell captain that, at 300 ATB, tops up its side with a summoned Haster underling,
 * casts Skill2 when it holds both Haste and Shield, and otherwise picks Skill1Cast or a basic
 * input. The chance of Skill1Cast grows as its health falls.
 */
using UnityEngine;

public class LegionSpellCaptainBehaviour : AIBehaviour
{
	/// <summary>
	/// This is the allied headcount it aims for, recomputed on every decision.
	/// </summary>
	int alliesCount = 0;

	public LegionSpellCaptainBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.AIAPDecision = true;
		alliesCount = 0;
	}

	public void BehaviourUpdate (float deltaTime)
	{

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}

		// At 70% health or less, the target alternates between 2 and 1 on each pass through here.
		// For example 0 becomes 2, 2 becomes 1, and 1 becomes 2. Above 70% it is always 1.
		if (m_actor.HealthPercentage <= 0.7f && alliesCount != 2) {
			alliesCount = 2;
		} else {
			alliesCount = 1;
		}

		var enemylist = m_actor.GetActors (true);
		int rand = UnityEngine.Random.Range (0, 100);

		// A summon returns without setting Decision or clearing the gauge, so the next update at
		// 300 or more decides again, with the target toggled.
		if (enemylist.Count < alliesCount && m_actor.CurrentState != m_actor.States [StateTypes.Skill1Cast] && m_actor.CurrentState != m_actor.States [StateTypes.Skill2Cast]) {
				BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.SpellweaverUnderlingHaster, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), true, 0, 1, "");
			BattleManager.Instance.ShowSkillName ("d_Spellweaver_Call", m_actor.IsEnemy);
			m_actor.SetUnloopedAnimation (m_actor.SpineAnimationList.Skill1, StateTypes.Idle);
			return;
		} else if (m_actor.Traits.ContainsKey (TraitTypes.Haste) && m_actor.Traits.ContainsKey (TraitTypes.Shield)) {
			BattleManager.Instance.UseDeathblowEffect (m_actor, Vector3.zero);
			AudioController.Play ("deathblow_charge02");
			m_actor.SetState (StateTypes.Skill2Cast);
		} else if (rand > m_actor.HealthPercentage * 100) {
			m_actor.SetState (StateTypes.Skill1Cast);
		} else {
			m_actor.BasicInput ();
		}
		Decision = true;
		m_actor.CurrentATBPercentage = 0;
	}
}
