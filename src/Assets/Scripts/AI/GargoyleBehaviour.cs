/*
 * Runs a gargoyle whose petrification overrides its turn. While Petrified it fades its sprite
 * toward grey and stays in GargoylePetrifyState, and a break strips Petrified and Armored.
 * Otherwise it acts when ATB passes a random threshold of 100, 200 or 300. Below 70% health, a
 * basic action may arm a projectile link attack for the next turn. That attack is held back while
 * any actor returned by GetActors(false) is petrified.
 */
using System ;
using System.Collections.Generic;
using UnityEngine ;

public class GargoyleBehaviour : AIBehaviour
{
	/// <summary>
	/// This stays at 0 after a turn that leaves 200 or more ATB, so the next turn follows as soon
	/// as the 100 ATB gate is passed.
	/// </summary>
	private int currentAPDecision = 0 ;
	private byte colorRed = 255 ;
	private byte colorBlue = 255 ;
	private byte colorGreen = 255 ;
	private byte colorValue = 255 ;
	public bool HaveSpawnedCrystaling ;
	public bool isFiringProjectile ;

	public GargoyleBehaviour( Actor actor ) : base( actor )
	{
		State = BehaviourUpdate ;
		HaveSpawnedCrystaling = false ;

		m_actor.States.Add( StateTypes.Parry , new ParryState( m_actor ) ) ;
		m_actor.States.Add( StateTypes.Break , new GargoyleBreakState( m_actor ) ) ;
		m_actor.States.Add( StateTypes.WakeUpAttack , new WakeUpAttackState( m_actor ) ) ;
		m_actor.States.Add( StateTypes.GargoylePetrifyState , new GargoylePetrifyState( m_actor ) ) ;

		m_actor.AIAPDecision = true ;

		currentAPDecision = ( UnityEngine.Random.Range( 0 , 3 ) + 1 ) * 100 ;

		m_actor.OnBreak = ( ) =>
		{
			m_actor.RemoveTraits( TraitTypes.Petrified ) ;
			m_actor.RemoveTraits( TraitTypes.Armored ) ;
		} ;
	}

	public void BehaviourUpdate( float deltaTime )
	{
		if ( m_actor.CurrentState == m_actor.States[ StateTypes.Idle ] )
		{
			Decision = false ;

			colorValue = 255 ;
			colorRed = 255 ;
			colorGreen = 255 ;
			colorBlue = 255 ;
		}

		// Each update steps every channel down by one toward 128. The Idle reset above puts the
		// channels back at 255.
		if ( m_actor.Traits.ContainsKey( TraitTypes.Petrified ) && m_actor.SpineColor != ( UnityEngine.Color ) new Color32( 128 , 128 , 128 , 255 ) )
		{
			if ( colorValue > 128 )
			{
				colorValue-- ;
				colorRed-- ;
				colorBlue-- ;
				colorGreen-- ;
			}

			m_actor.SpineColor = ( UnityEngine.Color ) new Color32( colorRed , colorGreen , colorBlue , 255 ) ;
		}

		if ( Decision )
		{
			return ;
		}

		// Petrification bypasses the ATB gate and hands control to GargoylePetrifyState.
		if ( m_actor.Traits.ContainsKey( TraitTypes.Petrified ) )
		{
			m_actor.SetState( StateTypes.GargoylePetrifyState ) ;

			Decision = true ;

			return ;
		}

		if ( m_actor.CurrentATBPercentage < 100f )
		{
			return ;
		}

		if ( m_actor.HealthPercentage < 0.7f )
		{
			if(m_actor.CurrentATBPercentage >= currentAPDecision)
            {
				currentAPDecision = 0;
				var ability = UnityEngine.Random.Range(0, 100);
				bool hasPetrified = false;

				// Looks for any petrified actor, which blocks the projectile attack this turn.
				List<Actor> actors = m_actor.GetActors(false);
				foreach (Actor actor in actors)
				{
					if (actor.Traits.ContainsKey(TraitTypes.Petrified))
					{
						hasPetrified = true;
					}
				}

				// isFiringProjectile was armed by a previous basic action.
				if (isFiringProjectile && !hasPetrified)
				{
					AudioController.Play("headhunter");
					m_actor.SetState(StateTypes.LinkAttack);
					BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
					m_actor.CurrentATBPercentage = 0;
					currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
					isFiringProjectile = false;
					Decision = true;
				}
				else
				{
					Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
					m_actor.BasicInput();

					if (m_actor.CurrentATBPercentage < 200f)
					{
						currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
						Debug.Log("New AP Decision" + currentAPDecision);
					}

					int firingProjectileProb = UnityEngine.Random.Range(0, 100);

					// Rolls of 31 to 99 arm the projectile for the next turn, a 69 in 100 chance.
					if (firingProjectileProb > 30)
					{
						isFiringProjectile = true;
					}
				}
			}
        }
		else
		{
			if (m_actor.CurrentATBPercentage >= currentAPDecision)
			{
				currentAPDecision = 0;
				Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
				m_actor.BasicInput();

				if (m_actor.CurrentATBPercentage < 200f)
				{
					currentAPDecision = (UnityEngine.Random.Range(0, 3) + 1) * 100;
					Debug.Log("New AP Decision" + currentAPDecision);
				}
			}
		}    
	}
}
