/*
 * Grants a short berserk with no wind-up. Entry plays a recover animation that returns to Idle. On
 * any frame where SkillRelease is set, the wolfman AI goes berserk for four seconds, the effect
 * and camera shake play, and the flag is cleared.
 */
using UnityEngine;
using DG.Tweening;

public class BerserkInstantState : BehaviourState
{
    private bool m_isTimerStart;

    public BerserkInstantState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = BerserkCastInitialize;
        State = BerserkCast;
    }

    protected void BerserkCastInitialize( params object[] parameters )
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.BlockRecover, StateTypes.Idle);
    }

    protected void BerserkCast( float deltaTime )
    {
        if (m_actor.SkillRelease)
        {
            WolfmanBehaviour ai = m_actor.AI as WolfmanBehaviour;
            ai.isBerserk = true;
            ai.berserkTime = 4f;

            BattleManager.Instance.WerewolfBerserkEffect(m_actor, new Vector3(6, 0, 0));
            CameraShake.instance.ForceShake(6, 6);
            m_actor.SkillRelease = false;
        }
    }
}
