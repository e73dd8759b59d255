/// <summary>
/// Controls the Ice Dragon at 300 ATB. Skill1Cast (rolls 60 to 99) applies a permanent Fragile
/// trait if it is absent, and choosing IceDragonAttackState removes it. The vulnerable window
/// therefore lasts from a Skill1 cast until the dragon next picks that attack. At 65% health or
/// less, rolls 30 to 59 give Skill2Cast instead, which leaves Fragile as it is. The dragon is then
/// recorded as the current attacker.
/// </summary>
public class IceDragonBehaviour : AIBehaviour
{
	public IceDragonBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.States.Add (StateTypes.IceDragonAttackState, new IceDragonAttackState (m_actor));
		m_actor.AIAPDecision = true;
	}

	public void BehaviourUpdate (float deltaTime)
	{
	
		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}

		if (m_actor.HealthPercentage <= 0.65) {
			int random = UnityEngine.Random.Range (0, 100);
			if (random >= 60) {
				m_actor.SetState (StateTypes.Skill1Cast);
				if (!m_actor.Traits.ContainsKey (TraitTypes.Fragile)) {
					BattleManager.Instance.FragileTraitVFX (m_actor);
					m_actor.AddOrUpdateTraits (TraitTypes.Fragile, -1, 100, true);
					AudioController.Play ("fragile");
				}
			} else if (random < 60 && random >= 30) {
				m_actor.SetState (StateTypes.Skill2Cast);
			} else {
				m_actor.SetState (StateTypes.IceDragonAttackState);
				m_actor.RemoveTraits (TraitTypes.Fragile);
			}
		}
		else {
			int random = UnityEngine.Random.Range (0, 100);
		if (random >= 60) {
			m_actor.SetState (StateTypes.Skill1Cast);
				if (!m_actor.Traits.ContainsKey (TraitTypes.Fragile)) {
					BattleManager.Instance.FragileTraitVFX (m_actor);
					m_actor.AddOrUpdateTraits (TraitTypes.Fragile, -1, 100, true);
					AudioController.Play ("fragile");
				}
		} else {
			m_actor.SetState (StateTypes.IceDragonAttackState);
				m_actor.RemoveTraits (TraitTypes.Fragile);
		}
		}

		Decision = true;
		m_actor.CurrentATBPercentage = 0;
		BattleManager.Instance.CurrentAttacker = m_actor;
	}
}
