/*
 * Spawns battle visual effects for spells, hits, blocks, deathblows, status traits and card buffs
 * by mapping each named effect to a VFXType and an anchor, then handing it to PlayVFX or, for
 * breath, laser and dizzy effects, to PlayVFXByBone with a bone name. Anchors are one of the
 * actor's Upper, Mid or Lower effect anchors, its root transform, or the shared AreaAnchor. The
 * area effects read AreaAnchor right after calling GetMiddleArea with the actor and its side.
 * Offsets are fixed, taken from the actor's BaseStats.CenterPosition, or scaled by FrontMultiplier
 * or BackMultiplier. Trait methods forward a duration and return the spawned object, while
 * DamageEffect picks a hit effect by attack type and the low-spec setting, then tilts and mirrors
 * it.
 */
using ArabicSupport;
using AutoBattleSystem;
using BattleDecalSystem;
using DG.Tweening;
using Elysia;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public partial class BattleManager : MonoBehaviour {
	public void GlacierEdgeEffect(Actor actor)
	{
		// Centered on the mid anchor with no offset; most single-target spells in this file use
		// this same anchor and a zero offset.
		PlayVFX(VFXType.Spell__GlacierEdge, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void DispelEffect(Actor actor)
	{
		// Uses the upper anchor and lifts the effect a further 75 on y, so it sits higher than the
		// mid-anchored spells.
		PlayVFX(VFXType.Spell__Dispel, actor.UpperEffectAnchor, new Vector3(0f, 75f, 0f));
	}

	public void NegateEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__Negate, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void MagmaEffect(Actor actor)
	{
		// Anchored to the actor's root transform rather than an effect anchor, shifted 20 left and
		// 15 down, with the trailing arguments false, true, 0f, false.
		PlayVFX(VFXType.Spell__Magma, actor.transform, new Vector3(-20f, -15f, 0f), false, true, 0f, false);
	}

	public void MagmaCinematicEffect(Actor actor)
	{
		// Same anchor, offset and trailing arguments as MagmaEffect; only the VFXType differs, so
		// a change to Magma placement needs to be made in both.
		PlayVFX(VFXType.Spell__MagmaCinematic, actor.transform, new Vector3(-20f, -15f, 0f), false, true, 0f, false);
	}
	
	public void CardEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CardEffect, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void UseCardEffect(Actor actor)
	{
		// The offset is the actor's BaseStats.CenterPosition relative to its root transform, so
		// the effect lands on the center that actor's stats define rather than on a fixed anchor.
		PlayVFX(VFXType.Spell__UseCard, actor.transform, actor.BaseStats.CenterPosition);
	}

	public void UseCardMagicRestoreEffect(Actor actor)
	{
		// Placed the same way as UseCardEffect, from the root transform plus CenterPosition.
		PlayVFX(VFXType.Spell__CardMagicRestore, actor.transform, actor.BaseStats.CenterPosition);
	}

	public void BarongHornEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__BarongHorn, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void JaguarToothEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__JaguarTooth, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void MammothTuskEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__MammothTusk, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void ScorpionStingEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__ScorpionSting, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void DebuffRemoveEffect(Actor actor)
	{
		// Plays the Spell__Pendekar_Release effect, so every debuff removal routed here shows that
		// one effect.
		PlayVFX(VFXType.Spell__Pendekar_Release, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void SolarFlareEffect(Actor actor)
	{
		// Plays Spell__SolarFlame; the method name and the enum member differ, so search by the
		// enum member when tracing which asset this shows.
		PlayVFX(VFXType.Spell__SolarFlame, actor.MidEffectAnchor, new Vector3(0, 0, 0));
	}

	public void ThroneShockwaveEffect(Actor actor)
	{
		// The x offset is 150 times FrontMultiplier, so it follows the actor's facing: a
		// multiplier of 1 gives x = 150 and -1 gives x = -150. The y value comes from the
		// BATTLE_AREA_WIDTH_MIN constant.
		PlayVFX(VFXType.Spell__ThroneShockwave, actor.transform, new Vector3(150f * actor.FrontMultiplier, BATTLE_AREA_WIDTH_MIN, 0));
	}

	public void BloodhammerEffect(Actor actor)
	{
		// Placed exactly like ThroneShockwaveEffect, including the facing-scaled x offset.
		PlayVFX(VFXType.Spell__Bloodhammer, actor.transform, new Vector3(150f * actor.FrontMultiplier, BATTLE_AREA_WIDTH_MIN, 0));
	}

	public void IceBreathEffect(Actor actor)
	{
		// Attaches through PlayVFXByBone to the actor's bone named "VFX" instead of a transform
		// anchor; every breath effect and LaserEffect use this bone name, so renaming that bone
		// means changing each of these calls.
		PlayVFXByBone(VFXType.Spell__IceBreath, "VFX", actor);
	}

	public void FireBreathEffect(Actor actor)
	{
		PlayVFXByBone(VFXType.Spell__FireBreath, "VFX", actor);
	}

	public void IcelineEffect(Actor actor)
	{
		PlayVFXByBone(VFXType.Spell__Iceline, "VFX", actor);
	}

	public void GreenBreathEffect(Actor actor)
	{
		PlayVFXByBone(VFXType.Spell__GreenBreath, "VFX", actor);
	}

	public void CoatBurnEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CoatBurn, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void CoatCrippleEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CoatCripple, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void CoatSlowEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CoatSlow, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void CoatVenomEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CoatVenom, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void CoatWeakEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CoatWeak, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void StompEffect(Actor actor)
	{
		// Passes true as the fourth argument, where most single-target spells leave the default;
		// the offset moves it 55 left of the root.
		PlayVFX(VFXType.Spell__Stomp, actor.transform, new Vector3(-55f, 0f, 0f), true);
	}

	public void GateToElysiaSelfEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__GateToElysiaSelf, actor.transform, Vector3.zero);
	}

	public void GateToElysiaTargetEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__GateToElysiaTarget, actor.transform, Vector3.zero);
	}

	public GameObject SoulEatingEffect(Actor actor)
	{
		// Returns the spawned object so the caller can keep it; SoulEatingCinematicEffect plays
		// the same VFXType but discards the result.
		GameObject vfx = PlayVFX(VFXType.Battle__SoulEat, actor.MidEffectAnchor, Vector3.zero);
		return vfx;
	}

	public void LostMindEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__LostMind, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), true);
	}

	public void InfernoEffect(Actor actor, bool isAlly)
	{
		// GetMiddleArea runs first with the actor and its side, and only then is AreaAnchor read.
		// Every area effect in this file (Inferno, ObsidianVeil, TyrEternal, AuraCrystal,
		// LeechWave, Explosion, ScorchedEarth) keeps this order.
		GetMiddleArea(actor, isAlly);
		// Raised 290 on y above the area anchor, the highest of the area offsets here.
		PlayVFX(VFXType.Spell__Inferno, AreaAnchor, new Vector3(0f, 290f, 0f), true);
	}

	public void GigavoltEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__Gigavolt, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void GloomEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__Gloom, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void DarkBreathEffect(Actor actor)
	{
		PlayVFXByBone(VFXType.Spell__DarkBreath, "VFX", actor);
	}

	public void ThroneBreathEffect(Actor actor)
	{
		PlayVFXByBone(VFXType.Spell__ThroneBreath, "VFX", actor);
	}

	public void RockRecoverEffect(Actor actor)
	{
		// Mid anchor shifted 50 down, with true as the fourth argument, as in GrimHandEffect.
		PlayVFX(VFXType.Spell__RockRecover, actor.MidEffectAnchor, new Vector3(0f, -50f, 0f), true);
	}

	public void ObsidianVeilEffect(Actor actor, bool isAlly)
	{
		GetMiddleArea(actor, isAlly);
		// Same area pattern as InfernoEffect but raised only 100 on y.
		PlayVFX(VFXType.Spell__ObsidianVeil, AreaAnchor, new Vector3(0f, 100f, 0f), true);
	}

	public void GrimHandEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__GrimHand, actor.MidEffectAnchor, new Vector3(0f, -50f, 0f), true);
	}

	public void ScorchEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__Scorch, actor.MidEffectAnchor, new Vector3(25f, -10, 0f), true);
	}

	public void FireCloakEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__FireCloak, actor.transform, Vector3.zero);
	}

	public void MicenaHealEffect(Actor actor)
	{
		// Uses the first heal stage, Spell__Heal_pt1, while FullHealEffect uses Spell__Heal_pt4.
		PlayVFX(VFXType.Spell__Heal_pt1, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void PrincessMagicPowerUpEffect(Actor actor)
	{
		// Ignores the actor argument and plays on AllyLeader's mid anchor, so the effect always
		// appears on the ally leader whichever actor is passed in.
		PlayVFX(VFXType.Spell__MagicPowerUp, AllyLeader.MidEffectAnchor, Vector3.zero);
	}

	public void TyrEternalEffect(Actor actor, bool isAlly)
	{
		GetMiddleArea(actor, isAlly);
		// Centered on the area anchor with no offset, using the root-style trailing arguments.
		PlayVFX(VFXType.Spell__TyrEternal, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0f, false);
	}

	public void ThroneHideEffect(Actor actor, Vector3 offset)
	{
		// The caller supplies the offset from the root transform; ThroneRevealEffect uses the same
		// anchor and arguments, so hide and reveal line up when given the same offset.
		PlayVFX(VFXType.Spell__ThroneHide, actor.transform, offset, false, true, 0f, false);
	}

	public void ThroneRevealEffect(Actor actor, Vector3 offset)
	{
		PlayVFX(VFXType.Spell__ThroneReveal, actor.transform, offset, false, true, 0f, false);
	}
	public void PiercingLightEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__PiercingLight, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void DaffydSpearEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__DaffydSpear, actor.MidEffectAnchor, new Vector3(0f, 200f, 0f));
	}

	public void SteelHeartEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__SteelHeart, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void CrestHitEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CrestHit, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void VanishEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__Vanish, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
	}

	public void FireBurnCinematicEffect(Actor actor)
	{
		// Plays the same Hit__Fire_Burn effect as FireBurnEffect, but with only three arguments,
		// leaving the rest at PlayVFX's defaults.
		PlayVFX(VFXType.Hit__Fire_Burn, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}
	public void CharredPoxEffect(Actor actor)
	{
		PlayVFX(VFXType.Spell__CharredPox, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
	}

    public void WolfSummonEffect(Actor actor)
    {
        PlayVFX(VFXType.Spell__WolfSummon, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
    }

	public void TorrentEffect(Actor actor)
	{
		// The offset is only 20 on z, so x and y match the root transform.
		PlayVFX(VFXType.Spell__Torrent, actor.transform, new Vector3(0f, 0f, 20f), false, true, 0f, false);
	}

	public void FullHealEffect(Actor actor, Vector3 offset) {
		// Plays the last heal stage at the mid anchor with a zero offset.
		PlayVFX(VFXType.Spell__Heal_pt4, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

    public void AuraCrystalEffect(Actor actor, bool isAlly)
    {
        GetMiddleArea(actor, isAlly);
        // The area effect is shifted 100 on x and by BATTLE_AREA_WIDTH_MIN on y; the x shift is
        // fixed and does not follow facing, unlike the FrontMultiplier-based effects.
        PlayVFX(VFXType.Spell__AuraCrystal, AreaAnchor, new Vector3(100f, BATTLE_AREA_WIDTH_MIN, 0f), true);
    }

    public void LeechWaveEffect(Actor actor, bool isAlly)
    {
        GetMiddleArea(actor, isAlly);
        // A fixed 150 shift on x from the area anchor, again independent of facing.
        PlayVFX(VFXType.Spell__LeechWave, AreaAnchor, new Vector3(150f, 0, 0), true);
    }

    public void AegisCinematicEffect(Actor actor) {
		// Plays the Aegis trait VFX once with default trailing arguments, unlike AegisTraitVFX,
		// which passes a duration and returns the object.
		PlayVFX(VFXType.Trait__Aegis, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f));
	}

	public void ShieldCinematicEffect(Actor actor)
	{
		// One-shot use of the Shield trait VFX; ShieldTraitVFX is the duration-based version.
		PlayVFX(VFXType.Trait__Shield, actor.MidEffectAnchor, new Vector3(0, 0, 0));
	}

	public void WhiteStacattoCinematicEffect(Actor actor, bool isAlly) {
		PlayVFX(VFXType.Spell__WhiteStacatto, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0f, false);
	}

	public void SoulEatingCinematicEffect(Actor actor) {
		PlayVFX(VFXType.Battle__SoulEat, actor.MidEffectAnchor, Vector3.zero);
	}

	public void ProtectMagicEffect(Actor actor) {
		PlayVFX(VFXType.Spell__ProtectEffect, actor.MidEffectAnchor, Vector3.zero, true);
	}

	/// <summary>
	/// Chooses a hit effect from the attack type, which defaults to None, and from
	/// GeneralDataManager.Instance.PcLowSpecOn. Each branch spawns at the mid anchor with a zero
	/// offset, then turns the object for non-enemy actors.
	/// </summary>
	public void DamageEffect(Actor actor, AttackType type = AttackType.None) {
		// Assigned in every branch and used straight after PlayVFX returns.
		GameObject vfx;

		// Full set: each listed AttackType gets its own Hit__ effect, and any other type,
		// including the default None, falls to Hit__Normal.
		if (!GeneralDataManager.Instance.PcLowSpecOn) {
			if (type == AttackType.Sword) {
				vfx = PlayVFX(VFXType.Hit__Sword, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				// UnityEngine.Random.Range with int bounds excludes the max, so the z tilt is a
				// whole number from -30 to 29 degrees. Setting localEulerAngles replaces the
				// rotation the object had when spawned.
				vfx.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-30, 30));
				if (!actor.IsEnemy) {
					// For actors that are not enemies, turn 180 degrees about y to mirror the
					// effect. Rotate adds to the angles just set, so this has to come after the
					// localEulerAngles line.
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Arrow) {
				// Arrow, like Fireball, Jotunn, Napalm, Impale, Dark and Ice, gets no random tilt,
				// only the mirror for non-enemies.
				vfx = PlayVFX(VFXType.Hit__Arrow, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Spear) {
				vfx = PlayVFX(VFXType.Hit__Spear, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				// Spear gets the same -30 to 29 degree tilt as Sword.
				vfx.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-30, 30));
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Fireball) {
				vfx = PlayVFX(VFXType.Hit__Fire, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Jotunn) {
				vfx = PlayVFX(VFXType.Hit__Jotunn, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Napalm) {
				vfx = PlayVFX(VFXType.Hit__Napalm, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Impale) {
				vfx = PlayVFX(VFXType.Hit__Impale, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else if (type == AttackType.Dark) {
				vfx = PlayVFX(VFXType.Hit__DarkMagic, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0f, 180f, 0f));
				}
			}
			else if (type == AttackType.Ice) {
				vfx = PlayVFX(VFXType.Hit__Ice, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else { //Normal Attack
				vfx = PlayVFX(VFXType.Hit__Normal, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				// Normal hits tilt from 0 to 179 degrees, a wider range than Sword and Spear.
				vfx.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0, 180));
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
		}
		else { //use as Low-Spec version of VFX. Skipped VFXs got skipped
			if (type == AttackType.Napalm) {
				vfx = PlayVFX(VFXType.Hit__Napalm, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
			else { //Normal Attack
				// Example: with PcLowSpecOn, a Dark attack on a non-enemy plays Hit__Sword, tilts
				// it between -30 and 29 degrees, then turns it 180 on y.
				vfx = PlayVFX(VFXType.Hit__Sword, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
				vfx.transform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-30, 30));
				if (!actor.IsEnemy) {
					vfx.transform.Rotate(new Vector3(0, 180f, 0));
				}
			}
		}
	}

	public void FireBurnEffect(Actor actor) {
		PlayVFX(VFXType.Hit__Fire_Burn, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
	}

	public void RockShatterEffect(Actor actor) {
		PlayVFX(VFXType.Hit__RockShatter, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void WeakHitEffect(Actor actor) {
		// The y offset is a random whole number from 20 to 39 (max excluded), so repeated weak
		// hits appear at slightly different heights.
		PlayVFX(VFXType.Hit__WeakHit, actor.MidEffectAnchor, new Vector3(0f, UnityEngine.Random.Range(20, 40), 0), false, true);
	}

	public void AttackCueEffect(Actor actor) {
		PlayVFX(VFXType.Battle__Attack_Cue, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void BlockEffect(Actor actor, Vector3 offset) {
		// Block takes its offset from the caller and passes false, true, while the perfect-block
		// variants below pass true, true.
		PlayVFX(VFXType.Battle__Block, actor.MidEffectAnchor, offset, false, true);
	}

	public void BarrierEffect(Actor actor)
	{
		PlayVFX(VFXType.Battle__Barrier, actor.MidEffectAnchor, Vector3.zero, false, true, 0f, false);
	}

	public void PerfectBlockEffect(Actor actor, Vector3 offset) {
		PlayVFX(VFXType.Battle__Perfect_Block, actor.MidEffectAnchor, offset, true, true);
	}
	
	public void PerfectBlockEnemyEffect(Actor actor, Vector3 offset) {
		PlayVFX(VFXType.Battle__Perfect_Block_Enemy, actor.MidEffectAnchor, offset, true, true);
	}

	public void FirePerfectBlockEffect(Actor actor, Vector3 offset) {
		PlayVFX(VFXType.Battle__Perfect_Block_Fireball, actor.MidEffectAnchor, offset, true, true);
	}

	public void UseDeathblowEffect(Actor actor, Vector3 offset) {
		PlayVFX(VFXType.Battle__Use_Deathblow, actor.MidEffectAnchor, offset, true, true);
	}

	public void FireCastEffect(Actor actor, Vector3 offset) {
		PlayVFX(VFXType.Spell__Fireball_Cast, actor.MidEffectAnchor, offset, false, true);
	}

	public GameObject BossDefeatedEffect(Actor actor) {
		if (actor != null) {
			// Only a non-null actor spawns the effect; with a null actor the method returns null
			// without calling PlayVFX, so callers receive null in that case. Note the true, false
			// pair, which is the reverse of most effects here.
			GameObject vfx = PlayVFX(VFXType.Battle__Boss_Defeated, actor.MidEffectAnchor, Vector3.zero, true, false);
			return vfx;
		}
		else {
			return null;
		}
	}

	public void DizzyEffect(Actor actor, float duration)
	{
		// Attaches to the bone named "EMOTE" rather than "VFX", forwarding the duration with false
		// as the last argument.
		PlayVFXByBone(VFXType.Battle__Boss_Dizzy, "EMOTE", actor, duration, false);
	}

	public void ShockwaveEffect(Actor actor)
	{
		// The x offset is 100 times FrontMultiplier: 1 gives 100 and -1 gives -100.
		GameObject vfx = PlayVFX(VFXType.Deathblow__Shockwave, actor.transform, new Vector3(100f * actor.FrontMultiplier, 0, 0), true);
		// Overwrites the spawned rotation with yaw 0 for enemies and 180 otherwise, the same
		// mirroring DamageEffect does with Rotate.
		vfx.transform.localEulerAngles = new Vector3(0, actor.IsEnemy ? 0 : 180, 0);
	}
	public void CircleWaveEffect(Actor actor)
	{
		GameObject vfx = PlayVFX(VFXType.Deathblow__CircleWave, actor.transform, Vector3.zero, false, true, 0f, false);
	}

	public void CrystalEffect(Actor actor)
	{
		GameObject vfx = PlayVFX(VFXType.Deathblow__Crystal, actor.transform, new Vector3(0f, 0f, 40f), false, true, 0f, false);
		// Sets a fixed yaw of -90 after spawning, for every actor whatever its side.
		vfx.transform.localEulerAngles = new Vector3(0, -90f, 0);
	}

	public void WarcryEffect(Actor actor)
	{
		PlayVFX(VFXType.Deathblow__War_Cry, actor.transform, new Vector3(-20f, 0f, 0f), true);
	}

	public void ThunderEffect(Actor actor)
	{
		PlayVFX(VFXType.Deathblow__Thunder, actor.transform, new Vector3(0f, 0f, 20f), false, true, 0f, false);
	}
	public void BlackholeEffect(Actor actor)
	{
		// The x offset is -100 times BackMultiplier with y fixed at 95: a BackMultiplier of 1
		// gives x = -100, and -1 gives x = 100.
		PlayVFX(VFXType.Deathblow__Blackhole, actor.transform, new Vector3(-100f * actor.BackMultiplier, 95f, 0f), false, true, 0f, false);
	}

	public void LaserEffect(Actor actor)
	{
		// Passes 0f as the fourth argument to PlayVFXByBone, where DizzyEffect passes a
		// caller-given duration.
		PlayVFXByBone(VFXType.Deathblow__Laser, "VFX", actor, 0f);
	}

	public void ExplosionEffect(Actor actor, bool isAlly)
	{
		GetMiddleArea(actor, isAlly);
		// Area pattern as in InfernoEffect, raised 50 on y.
		PlayVFX(VFXType.Deathblow__Explosion, AreaAnchor, new Vector3(0f, 50f, 0f), false, true, 0f, false);
	}

	public void MarkSplashEffect(Actor actor)
	{
		PlayVFX(VFXType.Deathblow__MarkSplash, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void StrikefallEffect(Actor actor)
	{
		PlayVFX(VFXType.Deathblow__Strikefall, actor.transform, new Vector3(30f, 0f, 0f), false, true, 0f, false);
	}

	public void TerminalKissDrillEffect(Actor actor)
	{
		// Root transform plus the actor's BaseStats.CenterPosition, whereas
		// TerminalKissExplosionEffect uses the mid anchor with a zero offset.
		PlayVFX(VFXType.Deathblow__TerminalKiss_Drill, actor.transform, actor.BaseStats.CenterPosition, false, true, 0f, false);
	}

	public void TerminalKissExplosionEffect(Actor actor)
	{
		PlayVFX(VFXType.Deathblow__TerminalKiss_Explosion, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void ScorchedEarthEffect(Actor actor, bool isAlly)
	{
		GetMiddleArea(actor, isAlly);
		// Area pattern again, raised 225 on y.
		PlayVFX(VFXType.Deathblow__ScorchedEarth, AreaAnchor, new Vector3(0f, 225f, 0f), false, true, 0f, false);
	}

	public GameObject AegisTraitVFX(Actor actor, float duration) {
		// Each trait method passes the duration as the sixth argument and returns the spawned
		// object to the caller.
		return PlayVFX(VFXType.Trait__Aegis, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject BurnTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Burn, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}
	public GameObject SpellguardedTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Spellguarded, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject BurningTraitVFX(Actor actor, float duration) {
		// Same Trait__Burn VFX as BurnTraitVFX, but placed on the upper anchor.
		return PlayVFX(VFXType.Trait__Burn, actor.UpperEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject ChargedTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Charged, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject CrippleTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Cripple, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject HasteTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Haste, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject KeenTraitVFX(Actor actor, float duration) {
		// Lower anchor plus the CenterPosition offset, as in WeakTraitVFX and
		// SupercriticalTraitVFX; the other trait effects use the mid anchor with a zero offset.
		return PlayVFX(VFXType.Trait__Keen, actor.LowerEffectAnchor, actor.BaseStats.CenterPosition, false, true, duration);
	}

	public GameObject MarkTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Mark, actor.MidEffectAnchor, Vector3.zero, false, true, duration);		
	}

	public GameObject OffguardTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Offguard, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject ParalysisTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Paralysis, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}
	public GameObject RegenTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Regen, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject ShieldTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Shield, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}
	public GameObject SlowTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Slow, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject VenomTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Venom, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject WeakTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Weak, actor.LowerEffectAnchor, actor.BaseStats.CenterPosition, false, true, duration);
	}

	public void FragileTraitVFX(Actor actor) {
		// Unlike the other trait methods, this one takes no duration and returns nothing.
		PlayVFX(VFXType.Trait__Fragile, actor.MidEffectAnchor, Vector3.zero);
	}

	public GameObject VulnerableTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Vulnerable, actor.MidEffectAnchor, Vector3.zero, false, true, duration); 
	}

	public GameObject FrenzyTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Frenzy, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}

	public GameObject SupercriticalTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__Supercritical, actor.LowerEffectAnchor, actor.BaseStats.CenterPosition, false, true, duration);
	}
	public GameObject MagicBarrierTraitVFX(Actor actor, float duration) {
		return PlayVFX(VFXType.Trait__MagicBarrier, actor.MidEffectAnchor, Vector3.zero, false, true, duration);
	}
	/************************************************ Card Buff VFXs ***********************************************/
	public void DefenseUpEffect(Actor actor) {
		// Each card buff effect plays at the mid anchor with a zero offset and false, true as the
		// trailing arguments.
		PlayVFX(VFXType.CardBuff__Defense_Up, actor.MidEffectAnchor, Vector3.zero, false, true);
	}
	
	public void AttackUpEffect(Actor actor) {
		PlayVFX(VFXType.CardBuff__Attack_Up, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void HpUpEffect(Actor actor) {
		PlayVFX(VFXType.CardBuff__HP_Up, actor.MidEffectAnchor, Vector3.zero, false, true);
	}

	public void SpeedUpEffect(Actor actor) {
		PlayVFX(VFXType.CardBuff__Speed_Up, actor.MidEffectAnchor, Vector3.zero, false, true);
	}
	/************************************************ Card Buff VFXs ***********************************************/
	public void ComboBreakerEffect(Actor actor, Vector3 offset) {
		// Combo breaker takes its offset from the caller, like the block effects.
		PlayVFX(VFXType.Battle__Combo_Breaker, actor.MidEffectAnchor, offset, false, true);
	}
}
