/// <summary>
/// Runs a boss-variant Hydra spawn that starts with a random 0 to 49 ATB, which staggers the first
/// actions of several spawns. At 300 ATB, each update has a 29% chance (rolls 71 to 99) of
/// returning without choosing anything. That leaves Decision and the gauge untouched, so the action
/// is retried on the next frame. Otherwise the highest HydraSpawnP trait present picks the
/// projectile state, P2 gives Finisher, and no such trait gives Combo.
/// </summary>
public class HydraSpawnBossBehaviour : AIBehaviour
{
	public HydraSpawnBossBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.HydraSpawnProjectile5State, new HydraSpawnProjectile5State (m_actor));
		m_actor.States.Add (StateTypes.HydraSpawnProjectile4State, new HydraSpawnProjectile4State (m_actor));
		m_actor.States.Add (StateTypes.HydraSpawnProjectile3State, new HydraSpawnProjectile3State (m_actor));

		int randAP = UnityEngine.Random.Range (0, 50);
		m_actor.CurrentATBPercentage = randAP;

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
		int random = UnityEngine.Random.Range (0, 100);

		if (random > 70)
			return;

		if (m_actor.Traits.ContainsKey(TraitTypes.HydraSpawnP5)) {
			m_actor.SetState (StateTypes.HydraSpawnProjectile5State);
		} else if (m_actor.Traits.ContainsKey(TraitTypes.HydraSpawnP4)) {
			m_actor.SetState (StateTypes.HydraSpawnProjectile4State);
		} else if (m_actor.Traits.ContainsKey(TraitTypes.HydraSpawnP3)) {
			m_actor.SetState (StateTypes.HydraSpawnProjectile3State);
		} else if (m_actor.Traits.ContainsKey(TraitTypes.HydraSpawnP2)) {
			m_actor.SetState (StateTypes.Finisher);
		} else {
			m_actor.SetState (StateTypes.Combo);
		}

		Decision = true;
		m_actor.CurrentATBPercentage = 0;
	}
}
