/*
 * Drives the leader's hit-count chain skills and the pooled visual effects and projectiles used in
 * battle. InitializeVFXPool must run first: it creates VFXList and SkillSequenceList and takes the
 * prefab pools from LoadingManager. GetVFX and GetProjectile hand out pooled objects and create
 * them from Resources when none is free. PlayVFX, PlayVFXByBone and NewProjectile record every
 * child particle system in VFXList while it plays, and remove it when a DOTween sequence, the
 * projectile's OnDestroyed or OnBattleEnd fires. ChainSkill schedules its delayed damage on
 * sequences kept in SkillSequenceList until their last callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;

public partial class BattleManager : MonoBehaviour {

	/// <summary>
	/// Each block fires when m_totalHits is a nonzero multiple of its own interval and the leader
	/// has the matching trait, so several can fire in one call. For example, at 60 hits the 20-hit
	/// blocks, the 30-hit Solar Flare and the 60-hit Inferno all run, each with a camera focus,
	/// sound, activate effect and skill name; at 0 hits none run.
	/// </summary>
	public void ChainSkill(){
		if(m_totalHits!=0&&m_totalHits%20==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainLeechShot)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Leech Shot",false);
			// Motion and knockback modifiers are set on the leader before the projectile is
			// created.
			AllyLeader.MotionModifier = 0.5f;
			AllyLeader.KnockbackModifier = 75;
			BattleManager.NewProjectile(ProjectileType.leech01,AllyLeader,"stop");
			AudioController.Play("infernofist");
		}

		// The interval for this block is SPELLGEM_CHANCE rather than a literal.
		if(m_totalHits!=0&&m_totalHits%SPELLGEM_CHANCE==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainHeal)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Centurion's Blessing",false);
			List<Actor>actors = AllyLeader.GetActors(true);
			AudioController.Play("heal01");
			for(int i=0;i<actors.Count;i++){
				// Heals 15% of max health, truncated by the int cast: 230 max health gives 34.
				// HealAmount is stored on sb before it is added to Health.
				actors[i].sb.HealAmount = (int)(actors[i].MaxHealth*0.15f);
				actors[i].Health += actors[i].sb.HealAmount;
				BattleManager.Instance.HealEffect(actors[i]);
			}
		}
		// GetActors(true) gives the leader's side here, and GetActors(false) the opposing side in
		// the debuff blocks below.
		if(m_totalHits!=0&&m_totalHits%40==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainFrenzy)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Tarquinius Fury",false);
			List<Actor>actors = AllyLeader.GetActors(true);
			AudioController.Play("attackbuff01");
			for(int i=0;i<actors.Count;i++){
				// Every actor on the leader's side gets Frenzy with a value of -2 and 100 as the
				// third argument.
				actors[i].AddOrUpdateTraits(TraitTypes.Frenzy,-2,100);
			}
		}
		if(m_totalHits!=0&&m_totalHits%20==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainRefresh)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Wall",false);
			List<Actor>actors = AllyLeader.GetActors(true);
			AudioController.Play("shield01");
			for(int i=0;i<actors.Count;i++){
				actors[i].AddOrUpdateTraits(TraitTypes.Shield,5,100);
				actors[i].AddOrUpdateTraits(TraitTypes.Regen,10,100);
			}
		}
		if(m_totalHits!=0&&m_totalHits%35==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainShatter)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Shatter",false);
			List<Actor>actors = AllyLeader.GetActors(false);
			AudioController.Play("attackbuff01");
			for(int i=0;i<actors.Count;i++){
				// Opponents gain both Startled and Defenseless for 2 each.
				actors[i].AddOrUpdateTraits(TraitTypes.Startled,2,100);
				actors[i].AddOrUpdateTraits(TraitTypes.Defenseless,2,100);
			}
		}

		if(m_totalHits!=0&&m_totalHits%60==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainInferno)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Inferno",false);
			AllyLeader.MotionModifier = 1.0f;
			// The enemy list is captured once, and the delayed callbacks reuse it; entries are
			// null-checked when each hit lands.
			List<Actor> enemies = AllyLeader.GetActors(false);
			BattleManager.Instance.InfernoEffect(AllyLeader,false);

			// Adding the sequence to SkillSequenceList keeps it reachable while its callbacks are
			// pending. The last callback removes it again.
			Sequence damageDelay = DOTween.Sequence();
			Instance.SkillSequenceList.Add(damageDelay);

			// Hits land at 0.75 s, 1.9 s and 3.35 s after Play, for multipliers 0.2, 0.15 and 0.5.
			damageDelay.AppendInterval(0.75f);
			damageDelay.AppendCallback(()=>{
				for(int i=0;i<enemies.Count;i++){
					Actor enemyToDamage = enemies[i];
					if(enemyToDamage!=null){
						// Unblockable is added to the leader again right before each enemy's hit,
						// inside the loop.
						AllyLeader.AddOrUpdateTraits(TraitTypes.Unblockable,-2,100,false);
                        enemyToDamage.GetDamage(AllyLeader, 0.2f, false, true, AttackType.Fireball);
					}
				}
			});

			damageDelay.AppendInterval(1.15f);
			damageDelay.AppendCallback(()=>{
				for(int i=0;i<enemies.Count;i++){
					Actor enemyToDamage = enemies[i];
					if(enemyToDamage!=null){
						AllyLeader.AddOrUpdateTraits(TraitTypes.Unblockable,-2,100,false);
                        enemyToDamage.GetDamage(AllyLeader, 0.15f, false, true, AttackType.Fireball);
					}
				}
			});

			damageDelay.AppendInterval(1.45f);
			damageDelay.AppendCallback(()=>{
				for(int i=0;i<enemies.Count;i++){
					Actor enemyToDamage = enemies[i];
					if(enemyToDamage!=null){
						AllyLeader.AddOrUpdateTraits(TraitTypes.Unblockable,-2,100,false);
						// Only the last wave also gives the leader Coatburn before it hits.
						AllyLeader.AddOrUpdateTraits(TraitTypes.Coatburn,-2,100,false);
                        enemyToDamage.GetDamage(AllyLeader, 0.5f, false, true, AttackType.Fireball);
					}
				}
				Instance.SkillSequenceList.Remove(damageDelay);
			});
			// The shake is started at once, alongside the sequence, not after the delays.
			CameraShake.instance.ForceShake(0.0f,3.0f);
			damageDelay.Play();

		}
		if(m_totalHits!=0&&m_totalHits%50==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainNebula)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Nebula",false);
			AllyLeader.MotionModifier = 1.0f;
			AllyLeader.KnockbackModifier = 100.0f;
			List<Actor> enemies = AllyLeader.GetActors(false);
			BattleManager.Instance.NebulaEffect(AllyLeader,false);
			AudioController.Play("nebula");

			Sequence damageDelay = DOTween.Sequence();
			Instance.SkillSequenceList.Add(damageDelay);
			// A zero interval makes the first wave land on the sequence's first update. The second
			// wave follows 1.10 s later.
			damageDelay.AppendInterval(0.0f);
			damageDelay.AppendCallback(()=>{
				for(int i=0;i<enemies.Count;i++){
					Actor enemyToDamage = enemies[i];
					if(enemyToDamage!=null){
                        // This first wave passes DEFAULT_PERFECT_BLOCK_TIME as the second
                        // GetDamage argument.
                        enemyToDamage.GetDamage(AllyLeader, DEFAULT_PERFECT_BLOCK_TIME, false, true, AttackType.Dark);
					}
				}
			});

			damageDelay.AppendInterval(1.10f);
			damageDelay.AppendCallback(()=>{
				for(int i=0;i<enemies.Count;i++){
					Actor enemyToDamage = enemies[i];
					if(enemyToDamage!=null){
                        enemyToDamage.GetDamage(AllyLeader, 0.4f, false, true, AttackType.Dark);

						// After the second hit, only enemies with HasBuff get Cripple, Slow and
						// Defenseless at 10 each.
						if(enemyToDamage.HasBuff){
							enemyToDamage.AddOrUpdateTraits(TraitTypes.Cripple,10,100);
							enemyToDamage.AddOrUpdateTraits(TraitTypes.Slow,10,100);
							enemyToDamage.AddOrUpdateTraits(TraitTypes.Defenseless,10,100);
						}
					}
				}
				Instance.SkillSequenceList.Remove(damageDelay);
			});
			CameraShake.instance.ForceShake(1.0f,3.0f);
			damageDelay.Play();
		}
		if(m_totalHits!=0&&m_totalHits%35==0&&AllyLeader.Traits.ContainsKey(TraitTypes.ChainGloom)){
			CameraFocusOnActor.Instance.SetActor(AllyLeader,100,false);
			AudioController.Play("chaintrait");
			BattleManager.Instance.SpellActivateEffect(AllyLeader);
			ShowSkillName("Gloom",false);
			AllyLeader.MotionModifier = 0.4f;
			// A single random opponent is chosen once. The delayed hit 1.35 s later reuses it and
			// skips it if it was null.
			Actor enemyToDamage = AllyLeader.GetRandomActor(false);
			if(enemyToDamage!=null){
				BattleManager.Instance.MarkSplashEffect(enemyToDamage);
				BattleManager.Instance.GloomEffect(enemyToDamage);
			}

			Sequence damageDelay = DOTween.Sequence();
			Instance.SkillSequenceList.Add(damageDelay);
			damageDelay.AppendInterval(1.35f);
			damageDelay.AppendCallback(()=>{

				if(enemyToDamage!=null){
					AllyLeader.AddOrUpdateTraits(TraitTypes.Unblockable,-2,100,false);
	                enemyToDamage.GetDamage(AllyLeader, 1.0f, false, true, AttackType.Dark);
				}
				Instance.SkillSequenceList.Remove(damageDelay);
			});
			damageDelay.Play();
        }
        if (m_totalHits != 0 && m_totalHits % 30 == 0 && AllyLeader.Traits.ContainsKey(TraitTypes.ChainSolarFlare)) {
            CameraFocusOnActor.Instance.SetActor(AllyLeader, 100, false);
            AudioController.Play("chaintrait");
            BattleManager.Instance.SpellActivateEffect(AllyLeader);
            ShowSkillName("Solar Flare", false);
            AllyLeader.MotionModifier = 0.25f;
            AllyLeader.KnockbackModifier = 250;

            // The opponent's rear actor is marked and focused by the camera, then hit after
            // DEFAULT_PERFECT_BLOCK_TIME seconds.
            Actor target = AllyLeader.GetRearActor(false);

            Instance.MarkSplashEffect(target);

            CameraFocusOnActor.Instance.SetActor(target, 0, true);

            Instance.SolarFlareEffect(target);
            AudioController.Play("solarflare_charge");

            Sequence damageDelay = DOTween.Sequence();
            Instance.SkillSequenceList.Add(damageDelay);

            damageDelay.AppendInterval(DEFAULT_PERFECT_BLOCK_TIME);
            damageDelay.AppendCallback(() => {
                AudioController.Play("infernofist");

                AllyLeader.AddOrUpdateTraits(TraitTypes.Coatburn, -2, 100, false);
                // Unlike the other chain hits, the third argument here is true.
                target.GetDamage(AllyLeader, 1f, true, true, AttackType.Fireball);

                Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();
        }
	}

	public void InitializeVFXPool(){
		// Must run before any effect is played: PlayVFX and the others add to VFXList, and
		// ChainSkill adds to SkillSequenceList.
		VFXList = new List<VFXItem>();
		SkillSequenceList = new List<Sequence>();
		VFXDictionary = LoadingManager.Instance.VFXDictionary;
		ProjectileDictionary = LoadingManager.Instance.ProjectileDictionary;
	}

	/// <summary>
	/// The tag marks availability: "Untagged" objects are free and "UnavailableVFX" ones are in
	/// use. Callers free an object by setting it back to "Untagged".
	/// </summary>
	public GameObject GetVFX(VFXType type){
		if(VFXDictionary.ContainsKey(type)){
			for(int i=0;i<VFXDictionary[type].Count;i++){
				if(VFXDictionary[type][i].tag=="Untagged"){
					VFXDictionary[type][i].tag = "UnavailableVFX";
					return VFXDictionary[type][i];
				}
			}
		}
		// When no free instance exists, the enum name becomes the Resources path with "__" turned
		// into "/", so Spell__Heal_pt1 loads "Spell/Heal_pt1". The new object is tagged as in use
		// and added to the pool for its type.
		var newVFX = (GameObject)Instantiate(Resources.Load(type.ToString().Replace("__","/")));

		newVFX.tag = "UnavailableVFX";

		if(VFXDictionary.ContainsKey(type)){
			VFXDictionary[type].Add(newVFX);
		}else{
			VFXDictionary.Add(type,new List<GameObject>(){newVFX});
		}
		return newVFX;
	}

	/// <summary>
	/// Returns null for a null anchor. Otherwise the effect is placed at the anchor plus offset and
	/// parented to the anchor, or to CharacterLayer when setParent is false. If play is false
	/// nothing is scheduled, so the object stays tagged in use and the caller must return it.
	/// </summary>
	public GameObject PlayVFX(VFXType type, Transform actor, Vector3 offset, bool manualPositioning = false, bool play = true, float duration = 0, bool setParent = true){
		if(actor==null){
			return null;
		}
		var go = GetVFX(type);
		go.SetActive(true);

		if(setParent){
			go.transform.SetParent(actor);
		}else{
			go.transform.SetParent(Instance.CharacterLayer);
		}

		go.transform.position = actor.position + offset;

		// Only effects on the "EffectFront" layer that are parented and not manually positioned
		// get a UIFollowTarget aimed at the anchor.
		if(!manualPositioning && setParent && go.layer == LayerMask.NameToLayer("EffectFront")){
			UIFollowTarget followTarget = go.AddMissingComponent<UIFollowTarget>();
			followTarget.target = actor;
		}

		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if(play){
			ps.enableEmission = true;
			ps.Play();

			ps.startLifetime = ps.startLifetime;

			var particleSystems = go.GetComponentsInChildren<ParticleSystem>();
			VFXItem[] vfxItem = new VFXItem[particleSystems.Length];
			Sequence[] sequence = new Sequence[particleSystems.Length];
			// One sequence per child system. A duration of -1, -2 or -3 schedules no return.
			// Otherwise a looping system waits `duration` and a non-looping one waits its own
			// duration plus 1 s: a 2 s burst with the default 0 returns after 3 s, and a looping
			// one after 0 s.
			for(int i=0;i<particleSystems.Length;i++){
				sequence[i] = DOTween.Sequence();
				vfxItem[i] = new VFXItem(particleSystems[i],sequence[i]);
				VFXList.Add(vfxItem[i]);
				// The index is copied so each closure keeps its own loop value.
				var index = i;
				if(duration!=-1&&duration!=-2&&duration!=-3){

					sequence[i].AppendInterval(particleSystems[i].loop?duration:particleSystems[i].duration+1);
					sequence[i].AppendCallback(()=>{
						// Only the callback for the first child system deactivates and re-tags the
						// whole object; the others only drop their VFXList entry.
						if(go!=null&&index==0){
							go.SetActive(false);
							go.tag = "Untagged";
						}
						VFXList.Remove(vfxItem[index]);
					});
					sequence[i].Play();
				}

				// Every child system of every call adds another handler to OnBattleEnd.
				OnBattleEnd += ()=>{
					VFXList.Remove(vfxItem[index]);
				};
			}



		}
		return go;
	}

	/// <summary>
	/// Places the effect at a named Spine bone: the bone's X is scaled by BackMultiplier and added
	/// with its Y to the actor's position. Enemy-side effects are turned 180 degrees around Y.
	/// </summary>
	public GameObject PlayVFXByBone(VFXType type, string boneName, Actor actor, float duration = 0, bool followBone = false, float rotation = -1){
		if(actor==null){
			return null;
		}
		var bone = actor.SpineAnimation.skeleton.FindBone(boneName);
		var position = actor.transform.position + new Vector3(bone.X*actor.BackMultiplier,bone.Y,0);

		var go = GetVFX(type);
		go.SetActive(true);

		go.transform.position = position;
		if(actor.IsEnemy){
			Vector3 vector = new Vector3(0,180,0);
			go.transform.eulerAngles = vector;
		}
		go.transform.SetParent(Instance.CharacterLayer);

		// With followBone the BoneFollower keeps the effect on the bone's position but not its
		// rotation.
		if(followBone){
			BoneFollower boneFollower = go.AddMissingComponent<BoneFollower>();
			boneFollower.SkeletonRenderer = actor.SpineAnimation;
			boneFollower.bone = bone;
			boneFollower.followBoneRotation = false;

		}
		// Only a positive angle rotates the effect, so the default -1 leaves it unrotated.
		if(rotation>0){
			go.transform.Rotate(new Vector3(0,0,rotation));
		}
		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		// Stopping before playing restarts an effect reused from the pool from the beginning.
		ps.Stop();
		ps.enableEmission = true;
		ps.Play();

		var particleSystems = go.GetComponentsInChildren<ParticleSystem>();
		VFXItem[] vfxItem = new VFXItem[particleSystems.Length];
		Sequence[] sequence = new Sequence[particleSystems.Length];
		for(int i=0;i<particleSystems.Length;i++){
			sequence[i] = DOTween.Sequence();
			vfxItem[i] = new VFXItem(particleSystems[i],sequence[i]);
			VFXList.Add(vfxItem[i]);
			// With no positive duration, every child waits the root system's duration rather than
			// its own.
			if(duration>0){
				sequence[i].AppendInterval(duration);

			}else{
				sequence[i].AppendInterval(ps.duration);

			}
			var index = i;
			// Here every child callback deactivates and re-tags the object, not only the first.
			sequence[i].AppendCallback(()=>{
				if(go!=null){
					go.SetActive(false);
					go.tag = "Untagged";
				}
				VFXList.Remove(vfxItem[index]);
			});
			sequence[i].Play();
			OnBattleEnd += ()=>{
				VFXList.Remove(vfxItem[index]);
			};
		}

		return go;
	}

	/// <summary>
	/// Starts from the actor's "VFX" bone plus the offsets, or 50 units above the actor when that
	/// bone is missing, then hands the actor, start point and hitStop to the pooled Projectile.
	/// </summary>
	public static Projectile NewProjectile(ProjectileType type, Actor actor, string hitStop = "", float offsetX = 0f, float offsetY = 0f){
		if(actor==null){
			return null;
		}
		var bone = actor.SpineAnimation.skeleton.FindBone("VFX");
		var position = actor.transform.position + new Vector3(0,50,0) + new Vector3(offsetX, offsetY, 0f);
		if(bone!=null){
			position = actor.transform.position + new Vector3(bone.X*actor.BackMultiplier,bone.Y,0) + new Vector3(offsetX, offsetY, 0f);
		}

		var projectile = Instance.GetProjectile(type);

		projectile.transform.position = position;
		projectile.transform.SetParent(Instance.CharacterLayer);

		var newProjectile = projectile.GetComponent<Projectile>();
		newProjectile.SetValue(actor,position,hitStop);

		// When an opposing frontmost actor exists, the ResetCamera coroutine is stopped and the
		// camera is slowed while the projectile flies.
		if(actor.GetFrontmostActor(false)!=null){
			Instance.StopCoroutine("ResetCamera");
			Instance.ResetCameraNow = false;
			CameraFocusOnActor.Instance.CameraSpeedDivider = 0.1f;
		}

		var particleSystems = projectile.GetComponentsInChildren<ParticleSystem>();
		VFXItem[] vfxItem = new VFXItem[particleSystems.Length];
		for(int i=0;i<particleSystems.Length;i++){
			// Projectile entries have no sequence. They leave VFXList through the projectile's
			// OnDestroyed instead of a timer.
			vfxItem[i] = new VFXItem(particleSystems[i],null);
			BattleManager.Instance.VFXList.Add(vfxItem[i]);
			var index = i;

			newProjectile.OnDestroyed += ()=>{
				Instance.VFXList.Remove(vfxItem[index]);
			};
			// The pool-return handler is added once per child particle system, so one projectile
			// can register it several times.
			Instance.OnBattleEnd += ()=>{
				newProjectile.DestroyToPool(0);
			};
		}
		return newProjectile;
	}

	/// <summary>
	/// A pooled projectile is reused when it is inactive in the hierarchy. New ones load from
	/// "Prefabs/Projectile/" plus the lower-cased enum name, e.g. leech01.
	/// </summary>
	public GameObject GetProjectile(ProjectileType type){
		if(ProjectileDictionary.ContainsKey(type)){
			for(int i=0;i<ProjectileDictionary[type].Count;i++){
				if(!ProjectileDictionary[type][i].gameObject.activeInHierarchy){
					return ProjectileDictionary[type][i];
				}
			}
		}
		var projectile = (GameObject)Instantiate(Resources.Load("Prefabs/Projectile/"+type.ToString().ToLower()));
		if(ProjectileDictionary.ContainsKey(type)){
			ProjectileDictionary[type].Add(projectile);
		}else{
			ProjectileDictionary.Add(type,new List<GameObject>(){projectile});
		}
		return projectile;
	}

	public GameObject SpellCastEffect(Actor actor, float castTime){
		// Returns the effect so the caller can hold it. castTime is passed as the duration, which
		// only matters if the cast effect loops.
		return PlayVFX(VFXType.Spell__Cast, actor.transform, Vector3.zero, false, true, castTime, true);
	}

	public void SpellActivateEffect(Actor actor){
		PlayVFX(VFXType.Spell__Activate, actor.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}
	public void SpellUnblockableActivateEffect(Actor actor){
		PlayVFX(VFXType.Spell__UnblockableActivate, actor.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}
	public void GolemancyEffect(Actor actor){
		PlayVFX(VFXType.Spell__Golemancy, actor.transform, Vector3.zero, false, true, 0.0f, false);
	}

	public void MiasmaEffect(Actor actor, bool isAlly){
		// GetMiddleArea runs before AreaAnchor is read as the effect's anchor. The area effects
		// below use the same order.
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__Miasma, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void CassandraLunacyEffect(Actor actor, bool isAlly){
		GetMiddleArea(actor, isAlly);
		var go = PlayVFX(VFXType.Spell__CassandrasLunacy, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
    public void CassandraLunacyEnemyEffect(Actor actor, bool isAlly) {
        GetMiddleArea(actor, isAlly);
        var go = PlayVFX(VFXType.Spell__CassandrasLunacyEnemy, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
    }
	public void HasteEffect(Actor actor){
		PlayVFX(VFXType.Spell__Haste, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
	}

	public void HealEffect(Actor actor){
		// Two-part effect on the mid anchor, the first part raised 50 units.
		PlayVFX(VFXType.Spell__Heal_pt1, actor.MidEffectAnchor, new Vector3(0f, 50f, 0f), false, true, 0.0f, true);
		PlayVFX(VFXType.Spell__Heal_pt2, actor.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}

	public void HealEffect2(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Heal_pt3, actor.transform, offset, false, true, 0.0f, false);
	}
	public void LucidVision(Actor actor){
		// Manual positioning skips UIFollowTarget even on the EffectFront layer.
		PlayVFX(VFXType.Spell__LucidVision, actor.MidEffectAnchor, new Vector3(0f, 50f, 0f), true, true, 0.0f, true);
	}
	public void LucidVisionActorEffect(Actor actor){
		PlayVFX(VFXType.Spell__LucidVisionActor, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
	}
	public void PsycheDevourerDebuffEffect(Actor actor){
		PlayVFX(VFXType.Spell__PsycheDevourer_Debuff, actor.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}
	public void PsycheDevourerDamageEffect(Actor actor){
		PlayVFX(VFXType.Spell__PsycheDevourer_Damage, actor.transform, Vector3.zero, false, true, 0.0f, true);
	}
	public void MartyrdomEffect(Actor actor){
		PlayVFX(VFXType.Spell__Martyrdom, actor.transform, Vector3.zero, false, true, 0.0f, true);
	}
	public void ResurrectEffect(Actor actor){
		PlayVFX(VFXType.Spell__Resurrect, actor.UpperEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}
	public void ShieldBreakEffect(Actor actor, bool isAlly){
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__ShieldBreak, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void StoneSpearEffect(Actor actor){
		PlayVFX(VFXType.Spell__StoneSpear, actor.transform, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void SpectralGashEffect(Actor actor){
		PlayVFX(VFXType.Spell__SpectralGash, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
	}
	public void TarquiniusCourageEffect(Actor actor, bool isAlly = true){
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__TarquiniusCourage, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void ThunderSmallEffect(Actor actor){
		PlayVFX(VFXType.Spell__Thunder_Small, actor.transform, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void WerewolfBerserkEffect(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Werewolf_Berserk, actor.transform, offset, false, true, 0.0f, false);
	}


	public void PendekarCastDeathblowDisableEffect(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Pendekar_Cast_DeathblowDisable, actor.MidEffectAnchor, offset, false, true, 0.0f, true);
	}

	public void PendekarCastOffguardEffect(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Pendekar_Cast_Offguard, actor.MidEffectAnchor, offset, false, true, 0.0f, true);
	}

	public void PendekarCastUnblockableEffect(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Pendekar_Cast_Unblockable, actor.MidEffectAnchor, offset, false, true, 0.0f, true);
	}
    public void WhiteStacattoEffect(Actor actor, bool isAlly = true){
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__WhiteStacatto, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
    public void WildFireEffect(Actor actor) {
        // The int overload of Random.Range gives -5 to 4, so the flame moves sideways by a whole
        // number of units.
        float offset = UnityEngine.Random.Range(-5, 5);
        PlayVFX(VFXType.Spell__WildFire, actor.transform, new Vector3(offset, 0f, 0f), false, true, 0.0f, false);
    }
	public GameObject HydraMagicOrbEffect(Actor actor, Vector3 offset){
		// A 999 s duration keeps a looping orb alive that long unless it is returned sooner.
		return PlayVFX(VFXType.Spell__Hydra_MagicOrb, actor.MidEffectAnchor, offset, false, true, 999f, false);
	}

	public void HydraOrbDestroyedEffect(Transform orb){
		PlayVFX(VFXType.Spell__MagicOrb_Activate, orb, Vector3.zero, false, true, 0.0f, false);
	}

	public void MindsEyeEffect(Actor actor, bool isAlly){
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__MindsEye, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void NebulaEffect(Actor actor, bool isAlly){
		GetMiddleArea(actor, isAlly);
		PlayVFX(VFXType.Spell__Nebula, AreaAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, false);
	}
	public void SpellboundEffect(Actor actor, Vector3 offset){
		PlayVFX(VFXType.Spell__Spellbound, actor.MidEffectAnchor, offset, false, true, 0.0f, true);
	}
	public void BywwdiHealEffect(Actor actor){
		PlayVFX(VFXType.Spell__BywwdisBlessing, actor.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true);
	}
	public void ConcentrateEffect(Actor actor){
		PlayVFX(VFXType.Spell__Concentrate, actor.MidEffectAnchor, new Vector3(0f,-20f,0), false, true, 0.0f, true);
	}
	public void LatentLightningEffect(Actor actor){
		PlayVFX(VFXType.Spell__LatentLightning, actor.transform, Vector3.zero, false, true, 0.0f, false);
	}

    /// <summary>
    /// The first call creates and caches the effect, and later calls only reactivate it when it is
    /// inactive. The cached system depends on m_spellDesperationInitialized being set only together
    /// with SpellDesperationVFX.
    /// </summary>
    public void PrincessMagicRestoreVFX() {
        if (!m_spellDesperationInitialized) {
            SpellDesperationVFX = PlayVFX(VFXType.Spell__MagicUp, AllyLeader.MidEffectAnchor, Vector3.zero, false, true, 0.0f, true).GetComponent<ParticleSystem>();
            m_spellDesperationInitialized = true;
        }
        else if (!SpellDesperationVFX.gameObject.activeInHierarchy) {
            SpellDesperationVFX.gameObject.SetActive(true);
            SpellDesperationVFX.Play();
        }
    }

	public void AccelaEffect(Actor actor){
		PlayVFX(VFXType.Spell__Accela, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
	}
	public void RageEffect(Actor actor){
		PlayVFX(VFXType.Spell__Rage, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
	}
    public void PandemoniumEffect(Actor actor) {
        PlayVFX(VFXType.Spell__Pandemonium, actor.MidEffectAnchor, new Vector3(0f, 0f, 0f), false, true, 0.0f, true);
    }
}
