/*
 * An overdrive skill costing 175 that plays the actor's Skill1 animation once and then returns the
 * actor to Idle. Each frame, Release waits for the actor's SkillRelease flag. When the flag is
 * set, it plays the spell effect and a charge sound. For a non-enemy actor it also plays a voice
 * line chosen by game version and voice setting. It then fires a bladebeam projectile with its
 * sound and clears the flag.
 */
using System;

public class BywrnishBlade : SkillReleaseState
{
	public BywrnishBlade(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.ReleaseInitialize);
		this.State = new Action<float>(this.Release);
		this.SkillName = "d_BrywnishBlade";
		this.IsRechargingBP = false;
		this.Cost = 175;
		this.CastTime = 0f;
		this.IsCloseRange = false;
		this.IsOverdrive = true;
		this.OverdriveType = type;
	}
	protected override void ReleaseInitialize(params object[] Parameters)
	{
		base.BasicInitialize(Parameters);
		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Skill1, delegate
		{
			this.m_actor.SetState(StateTypes.Idle, new object[0]);
		});
	}
	protected override void Release(float deltaTime)
	{
		if (this.m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(this.m_actor);
			AudioController.Play("spell_charge01");
			// Only non-enemy actors play a voice line. A game version other than Legate or
			// Princess plays none.
			if (!this.m_actor.IsEnemy)
			{
				if (GeneralDataManager.Instance.Version == GameVersion.Legate)
				{
					if (GeneralDataManager.IsJapaneseVoice)
					{
						AudioController.Play("legate_bywrnishblade_JP");
					}
					else
					{
						AudioController.Play("legate_bywrnishblade");
					}
				}
				else if (GeneralDataManager.Instance.Version == GameVersion.Princess)
				{
					if (GeneralDataManager.IsJapaneseVoice)
					{
						AudioController.Play("princess_bywrnishblade_JP");
					}
					else
					{
						AudioController.Play("princess_bywrnishblade");
					}
				}
			}
			BattleManager.NewProjectile(ProjectileType.bladebeam, this.m_actor, "stop", 0f, -50f);
			AudioController.Play("bywrnishblade01");
			// Resetting the flag stops the projectile and sounds from repeating on later frames.
			this.m_actor.SkillRelease = false;
		}
	}
}
