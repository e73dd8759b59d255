/*
 * Runs the Gold Manticore's turn logic as a frame-by-frame update that chooses an attack state
 * once its ATB gauge passes a random threshold. The update first checks traits: having both Venom
 * and Cripple turns into Fragile and a vulnerable state. It then checks two one-time rage stages
 * that speed up animation, and handles a pending perfect block. Only after those does it roll a
 * weighted random attack. The Decision flag, reset whenever the actor is back in Idle, keeps it to
 * one choice per action.
 */
using UnityEngine;

public class GoldManticoreBehaviour : AIBehaviour
{
	private int currentAPDecision;
	private bool isSpecialAttack;
	private bool haveInit1 = false;
	private bool haveInit2 = false;
	private bool haveInit3 = false;

	/// <summary>
	/// Registers the extra states this enemy enters, so the SetState calls below find them. The
	/// starting threshold is 100 to 102, because the integer Random.Range excludes its upper bound.
	/// </summary>
	public GoldManticoreBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.States.Add (StateTypes.ManticoreVulnerableState, new ManticoreVulnerableState (m_actor));
		m_actor.States.Add (StateTypes.ManticoreHurtState, new ManticoreHurtState (m_actor));
		m_actor.States.Add (StateTypes.ManticoreLeapState, new ManticoreLeapState (m_actor));
		m_actor.States.Add (StateTypes.ManticoreLeapAttackState, new ManticoreLeapAttackState (m_actor));
		m_actor.AIAPDecision = true;
		m_actor.SpineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
		isSpecialAttack = false;
		currentAPDecision = UnityEngine.Random.Range (0, 3) + 100;
		haveInit1 = false;
		haveInit2 = false;
	}

	public void BehaviourUpdate (float deltaTime)
	{

		// Venom plus Cripple converts into Fragile for 10 and the vulnerable state, but only while
		// Fragile is not already present.
		if (m_actor.Traits.ContainsKey (TraitTypes.Venom) && m_actor.Traits.ContainsKey (TraitTypes.Cripple)) {
			if (!m_actor.Traits.ContainsKey (TraitTypes.Fragile)) {
				m_actor.RemoveTraits (TraitTypes.Cripple);
				m_actor.RemoveTraits (TraitTypes.Venom);
				BattleManager.Instance.FragileTraitVFX (m_actor);
				AudioController.Play ("fragile");
				m_actor.AddOrUpdateTraits (TraitTypes.Fragile, 10, 100, false);
				m_actor.SetState (StateTypes.ManticoreVulnerableState);
			}
			// This check belongs to the outer Venom+Cripple test, which was evaluated before those
			// traits were removed. So the break point is still capped to 10% of its maximum in the
			// same update; for example, max 500 caps it at 50.
			if (m_actor.BreakPoint > m_actor.MaxBreakPoint * 0.1f)
			{
				m_actor.BreakPoint = m_actor.MaxBreakPoint * 0.1f;
			}
		}

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle])
		{
			Decision = false;
		}

		// A PerfectBlocked value of exactly 1 skips this gate even when a decision is already
		// active, so the block can be answered below.
		if ((Decision || m_actor.CurrentATBPercentage < currentAPDecision) && PerfectBlocked != 1) {
			return;
		}

		// The rage stages are exclusive through else-if. If health falls from above 70% straight
		// to 40% or less, only the 2.0 stage fires and the 1.5 stage never does.
		if (m_actor.HealthPercentage <= 0.4f)
		{
			if (!haveInit1)
			{
				m_actor.sb.ShowText ("h_rage", Color.yellow, 1f);
				BattleManager.Instance.WerewolfBerserkEffect (m_actor, new Vector3(50,0,0));
				m_actor.DefaultAnimationTimeScale = 2.0f;
				m_actor.SpineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
				haveInit1 = true;
				UnityEngine.Debug.Log ("init\'d");
				m_actor.SetState (StateTypes.Finisher);
				Decision = true;
				return;
			}
		}

		else if (m_actor.HealthPercentage <= 0.7f && !haveInit2)
		{
			m_actor.sb.ShowText ("h_rage", Color.yellow, 1f);
			BattleManager.Instance.WerewolfBerserkEffect (m_actor, new Vector3(50,0,0));
			m_actor.DefaultAnimationTimeScale = 1.5f;
			m_actor.SpineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
			haveInit2 = true;
			UnityEngine.Debug.Log ("init\'d");
			m_actor.SetState (StateTypes.Finisher);
			Decision = true;
			return;
		}

		// A perfect block is only punished with the hurt state when the last chosen action was the
		// charged special attack. The counter is cleared in either case.
		if (PerfectBlocked >= 1) {
			if(isSpecialAttack)
				m_actor.SetState (StateTypes.ManticoreHurtState);
			PerfectBlocked = 0;
			return;
		}


		// At 10% health or less, Venom is reapplied on every decision.
		if (m_actor.HealthPercentage <= 0.1) {
			m_actor.AddOrUpdateTraits (TraitTypes.Venom, 10, 100, true);
		}

		// The rolls split into quarters. 76 to 99 gives the charged attack at range 200, 51 to 75
		// gives Combo, 26 to 50 gives Finisher, and 0 to 25 gives a leap at range 50.
		int rand = UnityEngine.Random.Range (0, 100);

		if (rand > 75)
		{
			m_actor.Range = 200.0f;
			isSpecialAttack = true;
			((ChargeState)m_actor.States [StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
			m_actor.SetState (StateTypes.Preparation);
		}
		else if(rand > 50 ) {
			isSpecialAttack = false;
			m_actor.SetState (StateTypes.Combo);
		} else if(rand > 25 ) {
			isSpecialAttack = false;
			m_actor.SetState (StateTypes.Finisher);
		} 
		else 
		{			
			m_actor.Range = 50.0f;
			isSpecialAttack = false;
			m_actor.SetState (StateTypes.ManticoreLeapState);
		}
		// Subtracting 100 instead of zeroing keeps any surplus; for example, 130 leaves 30 toward
		// the next action.
		m_actor.CurrentATBPercentage -= 100;
		Decision = true;
	}
}
