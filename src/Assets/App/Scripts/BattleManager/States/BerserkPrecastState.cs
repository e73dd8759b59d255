/*
 * Spends 100 ATB percent, turns ghosting off and plays the finisher animation, which hands control
 * to combo input when it ends; the per-frame update does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class BerserkPrecastState : BehaviourState
{
    public BerserkPrecastState( Actor actor ) : base( actor )
    {
        StateInitializer = FinisherInitialize;
        State = Finisher;
    }

    private void FinisherInitialize( params object[] parameters )
    {
        m_actor.CurrentATBPercentage -= 100f;

        m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Finisher,
            ( ) => { m_actor.WaitForComboInput( ); } );

        m_actor.GhostingEffect.ghostingEnabled = false;
    }

    private void Finisher( float deltaTime )
    {
    }
}
