/*
 * Acts like the Legion spell captain but chooses its target headcount by health: 3 at 60% or less,
 * 2 at 80% or less, otherwise 1. It summons the whole shortfall in one action. If any actor in the
 * list taken before summoning has a ToString containing "Haster", a Defender is summoned;
 * otherwise a Haster is. For example, at 50% health with one listed actor, it summons two.
 */
using UnityEngine;

public class LegionSpellCaptainBehaviourBackup : AIBehaviour
{
	bool summonHaster = false;
	bool summonDefender = false;

	public LegionSpellCaptainBehaviourBackup (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.AIAPDecision = true;
		summonHaster = false;
		summonDefender = false;
	}

	public void BehaviourUpdate (float deltaTime)
	{

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}
		int alliesCount = 0;

		if (m_actor.HealthPercentage <= 0.6f) {
			alliesCount = 3;
		} else if (m_actor.HealthPercentage <= 0.8f) {
			alliesCount = 2;
		} else {
			alliesCount = 1;
		}

		var enemylist = m_actor.GetActors (true);

		if (enemylist.Count < alliesCount && m_actor.CurrentState != m_actor.States [StateTypes.Skill1Cast] && m_actor.CurrentState != m_actor.States [StateTypes.Skill2Cast]) {

			for (int i = 0, pin = alliesCount - enemylist.Count; i < pin; i++) {
				for (int k = 0; k < enemylist.Count; k++) {
					if (enemylist [k].ToString ().Contains ("Haster")) {
						summonDefender = true;
						Debug.Log ("Summoning defender");
					}
				}
				// The flag is cleared after each Defender so that the next iteration rescans the
				// list.
				if (summonDefender) {
					BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.SpellweaverUnderlingDefender, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), true, 0, 1, "");
					summonDefender = false;
				} else {
					BattleManager.Instance.SummonEnemyCharacter (CharacterTypes.SpellweaverUnderlingHaster, new Vector3 (m_actor.Position.x + 200, 0, UnityEngine.Random.Range (-30f, 0f)), true, 0, 1, "");						
				}
			}
			BattleManager.Instance.ShowSkillName ("d_Spellweaver_Call", m_actor.IsEnemy);
			m_actor.SetUnloopedAnimation (m_actor.SpineAnimationList.Skill1, StateTypes.Idle);
		} else if (m_actor.Traits.ContainsKey (TraitTypes.Haste) && m_actor.Traits.ContainsKey (TraitTypes.Shield)) {
			BattleManager.Instance.UseDeathblowEffect (m_actor, Vector3.zero);
			AudioController.Play ("deathblow_charge02");
			m_actor.SetState (StateTypes.Skill2Cast);
		} else {
			// Without a summon or both buffs, this version always casts Skill1.
			m_actor.SetState (StateTypes.Skill1Cast);
		}
		Decision = true;
		m_actor.CurrentATBPercentage = 0;
	}
}
