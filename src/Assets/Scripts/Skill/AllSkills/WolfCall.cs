/*
 * Summoning skill whose initializer does all the work: it plays the Skill1 clip and immediately
 * summons a ManseWolf reinforcement near the caster. Release returns at once. IsUsable blocks the
 * skill once the caster's side reaches four actors.
 */
using UnityEngine;

public class WolfCall : SkillReleaseState
{
    public WolfCall(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        IsOverdrive = false;
        CastTime = 2f;
        IsCloseRange = false;
        SkillName = "d_Arcus_Wolfteam";
        OverdriveType = type;
    }

    /// <summary>
    /// For example, with 3 actors from GetActors(true) the skill is usable, and with 4 or more it
    /// is not.
    /// </summary>
    public override bool IsUsable => m_actor.GetActors(true).Count < 4 ? true : false;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.ghostingEnabled = true;

        BattleManager.Instance.SpellActivateEffect(m_actor);
        AudioController.Play("spiritwolf");
        // The wolf spawns at the caster's x plus 20, at y 0, with z drawn at random between -30
        // and 0.
        var actor = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.ManseWolf, new Vector3(m_actor.Position.x + 20f, 0f, Random.Range(-30f, 0f)), false, 0, 1f, string.Empty);
        // The summoned actor is flagged as a reinforcement before its summon effect plays.
        actor.IsReinforcement = true;
        BattleManager.Instance.WolfSummonEffect(actor);
    }

    protected override void Release(float deltaTime)
    {
        return;
    }
}
