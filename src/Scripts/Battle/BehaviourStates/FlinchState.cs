/*
 * Interrupts an actor that is knocked out of an action. The initializer cancels any pending cast
 * and its effect, clears AI action points, zeroes an enemy's ATB gauge, resets the combo and plays
 * the flinch animation once. That animation's end callback returns the actor to Idle, and the
 * empty per-frame update means the state lasts exactly as long as the animation.
 */
using System;

public class FlinchState : BehaviourState
{
	public FlinchState(Actor actor) : base(actor)
	{
		base.IsRechargingBP = false;

		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.FlinchInitialize);
		this.State = new Action<float>(this.Flinch);
	}

	protected void FlinchInitialize(params object[] parameters)
	{
		this.m_actor.OnCastReleased.Call();

		// Remove spell effect if existed
		if (this.m_actor.CastVFX != null)
		{
			this.m_actor.CastVFX.SetActive(false);
			this.m_actor.CastVFX = null;
		}

		this.m_actor.AIActionPoint = 0;

		if (m_actor.IsEnemy)
		{
			m_actor.CurrentATBPercentage = 0;
		}
		
		this.m_actor.ResetCombo();

		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Flinch, delegate()
		{
            // Reset break point
            if ((!this.m_actor.BaseStats.isBoss) || (this.m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartB) || 
				(this.m_actor.BaseStats.CharacterType == CharacterTypes.MyrmidonArcherBoss) ||
				(this.m_actor.BaseStats.CharacterType == CharacterTypes.WillowBoss) ||
				(this.m_actor.BaseStats.CharacterType == CharacterTypes.SquireBoss)
				)
            {
                // Non-boss actors and the four listed boss types get a full break gauge back after
                // flinching; other bosses keep their reduced value.
                this.m_actor.BreakPoint = this.m_actor.MaxBreakPoint;
            }

			this.m_actor.SetState(StateTypes.Idle);
		});

    }

	protected void Flinch(float deltaTime)
	{
	}
}
