/// <summary>
/// Chooses a Hydra spawn's action at 300 ATB. It uses Attack when it stands to the left of a living
/// enemy leader, and Combo when it stands at the leader's x, to its right, or when there is no
/// leader. The cast to UnityEngine.Object means the null test uses Unity's overloaded comparison.
/// </summary>
public class HydraSpawnBehaviour : AIBehaviour
{
	public HydraSpawnBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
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
		if ((UnityEngine.Object)BattleManager.Instance.EnemyLeader != (UnityEngine.Object)null) {			
			if (m_actor.Position.x < BattleManager.Instance.EnemyLeader.Position.x) {
				m_actor.SetState (StateTypes.Attack);	
			} else {
				m_actor.SetState (StateTypes.Combo);	
			}
		} else {
			m_actor.SetState (StateTypes.Combo);
		}
		Decision = true;
		m_actor.CurrentATBPercentage = 0;
	}
}
