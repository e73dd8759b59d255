/// <summary>
/// Controls the Hydra, which registers its own exhausted, staggered and flinch states and redefines
/// Skill1 as a magic absorb, with a limit of 20, that leads into Wildfire. At 300 ATB it passes
/// GetRandomAction a range and a state based on health. The range is 61 to 100 with Skill1Cast at
/// 50% or less, 21 to 100 with Skill1Cast at 80% or less, and otherwise 21 to 60 with Finisher. It
/// then zeroes the gauge.
/// </summary>
public class HydraBehaviour : AIBehaviour
{
	public HydraBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.AIAPDecision = true;
		m_actor.States.Add (StateTypes.Exhausted, new HydraExhaustedState (m_actor));
		m_actor.States.Add (StateTypes.Staggered, new HydraStaggeredState (m_actor));
		if (m_actor.States.ContainsKey (StateTypes.Flinch)) {
			m_actor.States [StateTypes.Flinch] = new HydraFlinchState (m_actor);
		}

		if (m_actor.States.ContainsKey (StateTypes.Skill1Cast)) {
			m_actor.States [StateTypes.Skill1Cast] = new MagicAbsorbState (m_actor, StateTypes.Skill1Release, 20);
			m_actor.States [StateTypes.Skill1Release] = new Wildfire (m_actor, OverdriveAlligntment.None);
		} else {
			m_actor.States.Add (StateTypes.Skill1Cast, new MagicAbsorbState (m_actor, StateTypes.Skill1Release, 20));
			m_actor.States.Add (StateTypes.Skill1Release, new Wildfire (m_actor, OverdriveAlligntment.None));
		}
	}

	public void BehaviourUpdate (float deltaTime)
	{
		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}

		if (m_actor.HealthPercentage <= 0.5f) {
			m_actor.SetState (GetRandomAction (61, 100, StateTypes.Skill1Cast));	
		} else if (m_actor.HealthPercentage <= 0.8f) {
			m_actor.SetState (GetRandomAction (21, 100, StateTypes.Skill1Cast));	
		} else {
			m_actor.SetState (GetRandomAction (21, 60, StateTypes.Finisher));
		}
		Decision = true;
		m_actor.CurrentATBPercentage = 0;
	}
}
