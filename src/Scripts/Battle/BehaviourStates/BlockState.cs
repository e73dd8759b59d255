/// <summary>
/// Block state with a perfect-block window. On entry it shows the block effect, marks the actor as
/// perfect-blocking and loops the Block clip. Each frame it counts PerfectBlockTimerInterval down;
/// at zero, the block becomes Normal and recovery is allowed. The state plays BlockRecover once the
/// skill-defense input is off after that point, or at once if no enemies remain.
/// </summary>
public class BlockState : BehaviourState
{
    private bool m_recoverTime;

    public float PerfectBlockTimerInterval;

    public BlockState(Actor actor) : base(actor)
    {
        StateInitializer = BlockInitialize;
        State = Block;
    }

    private void BlockInitialize(params object[] Parameters)
    {
        if (!GeneralDataManager.Instance.PcLowSpecOn)
        {
            BattleManager.Instance.BlockEffect(m_actor, new UnityEngine.Vector3(30f * m_actor.FrontMultiplier, 0f));
        }

        // The window restarts only after it is used up; re-entering with time left keeps the
        // remainder.
        if (PerfectBlockTimerInterval <= 0f)
        {
            PerfectBlockTimerInterval = BattleManager.Instance.PERFECT_BLOCK_TIME;
        }

        IsReadInput = false;
        m_actor.BlockState = Actor.BlockStates.Perfect;
        m_recoverTime = false;
        m_actor.SetAnimation(m_actor.SpineAnimationList.Block, true);
    }

    private void Block(float deltaTime)
    {
        // Input is read only while some actor is in PerfectBlockActor.
        IsReadInput = !(BattleManager.Instance.PerfectBlockActor.Count == 0);
        // && binds before ||: recovery starts when the input is released after the window ends, or
        // at once when GetActors(false) is empty.
        if (!m_actor.IsSkillDefenseInputOn && m_recoverTime || m_actor.GetActors(false).Count == 0)
        {
            m_actor.IsHoldState = true;
            m_actor.BlockState = Actor.BlockStates.None;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.BlockRecover, () =>
            {
                m_actor.WaitForComboInput();
            });
        }
        else
        {
            // For example, with a 0.2 second window at 60 frames per second, about 12 frames pass
            // before the block turns Normal.
            PerfectBlockTimerInterval -= deltaTime;
            if (PerfectBlockTimerInterval <= 0f)
            {
                m_actor.BlockState = Actor.BlockStates.Normal;
                m_recoverTime = true;
            }
        }
    }
}
