/*
 * Moves an actor forward while casting, then hands off to a release state chosen by the
 * constructor. On entry it stops break point recharge, shows the skill name, plays the berserk
 * effect and turns on red ghosting. Unless the actor already has Unblockable, it also plays the
 * voice line and adds four traits. Each update moves the actor along FrontMultiplier at the given
 * speed until its x reaches the stored destination.
 */
using UnityEngine;

public class WalkCastState : BehaviourState {

    private StateTypes m_releaseState;
    private Vector3 m_direction;
    private float m_walkSpeed;
    private float m_destinationX;

    public WalkCastState(Actor actor, StateTypes releaseState, float walkSpeed)
		:base(actor)
	{
		StateInitializer = CastInitialize;
		State = CastWalk;
        // Neither BP nor ATB recharges while this state is active.
        IsRechargingBP = false;
        IsRechargingATB = false;

        m_releaseState = releaseState;
        m_walkSpeed = walkSpeed;
        
	}

	private void CastInitialize( params object[] Parameters )
	{
        m_actor.BreakPointRechargeRate = 0;
		BattleManager.Instance.ShowSkillName("d_Skullcrusher", m_actor.IsEnemy );
        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.GhostingEffect.ghostingEnabled = true;
        // The Unblockable check means the voice line and the four traits are applied only if the
        // actor does not already have Unblockable.
        if (!m_actor.Traits.ContainsKey(TraitTypes.Unblockable))
        {
            if (GeneralDataManager.IsJapaneseVoice)
            {
                AudioController.Play("gndarak_skullcrusher_release_JP");
            }
            else
            {
                AudioController.Play("gndarak_skullcrusher_release");
            }
            m_actor.AddOrUpdateTraits(TraitTypes.Fragile, -2f);
            m_actor.AddOrUpdateTraits(TraitTypes.Fury, -2f);
            m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2f);
            m_actor.AddOrUpdateTraits(TraitTypes.Cleave, -2f);
        }

        m_direction = new Vector3(m_actor.FrontMultiplier, 0, 0);
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
        // The destination is the ally leader's x plus 100, plus 50 for each ally. With the leader
        // at 0 and 3 allies, it is 250.
        m_destinationX = BattleManager.Instance.AllyLeader.Position.x + 100 + 50 * BattleManager.Instance.Allies.Count;
	}

	private void CastWalk( float deltaTime )
	{
        m_actor.Position += m_direction * m_walkSpeed * deltaTime;
        // The switch happens once x is at or below the destination, and ghosting is turned off as
        // the release state begins.
        if (m_actor.Position.x <= m_destinationX)
        {
            m_actor.SetState(m_releaseState);
            m_actor.GhostingEffect.ghostingEnabled = false;
        }        
	}
}
