/*
 * Resolves a trigger card's display name and applies its battle effect. SetSkill stores the ID and
 * shows the localized name returned by GetSkillName. GetSkillName also records the raw key in
 * skillNameToLocalize. ExecuteSkill shows a description built from that key, then runs the effect
 * for the current ID against the allies or enemies held by BattleManager.Instance. It finishes by
 * resetting the ID, hiding the card and adding 50 to the grade counter. Some effects queue DOTween
 * sequences whose callbacks run after ExecuteSkill returns, so they read captured locals and the
 * damageAmount field later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RGSK;
using DG.Tweening;

public class TriggerSkill {
	public TriggerSkillID SkillID;
	public string SkillName;
	/// <summary>
	/// Raw key chosen by GetSkillName, such as "t_Soma". ExecuteSkill prepends "d_" to it, so
	/// SetSkill must run first; otherwise the key is built from null and becomes just "d_".
	/// </summary>
	public string skillNameToLocalize;
	/// <summary>
	/// Written by Retribution's first delayed callback and read by its second one 0.65 s later,
	/// which splits it into heals. A later card on this same instance can overwrite it.
	/// </summary>
	private int damageAmount;

	public TriggerSkill()
	{
		
	}

	/// <summary>
	/// SkillID has to be assigned before GetSkillName runs, because the lookup switches on the
	/// field rather than on the argument.
	/// </summary>
	public void SetSkill(TriggerSkillID skillID){
		SkillID=skillID;
		SkillName=GetSkillName();

		BattleManager.Instance.TriggerCardName.text=SkillName;

	}

	public string GetSkillName(){
		string name=string.Empty;


		// An ID with no case, such as TriggerSkillID.None, leaves name empty.
		switch(SkillID){

		case TriggerSkillID.SteadfastAllies:
			name="t_Hardrianto";
            break;
		case TriggerSkillID.RegenAllies:
			name="t_Hypatian_Herb";
            break;
		case TriggerSkillID.CriticalVenomAllies:
			name="t_Slithe_Venom";
            break;
		case TriggerSkillID.FreeAttackAllies:
			name="t_Dronn_Trumpet";
            break;
		case TriggerSkillID.AllyRiskyCritical:
			name="t_Deathtouch";
            break;
		case TriggerSkillID.FullyHealAllies:
			name="t_Panacea";
            break;
		case TriggerSkillID.AegisAllies:
			name="t_Vergone_Helm";
            break;
		case TriggerSkillID.Timestream:
			name="t_Golden_Watch";
            break;
		case TriggerSkillID.AllDeathblows:
			name="t_Gan_Scepter";
            break;
		case TriggerSkillID.FullMagicRestore:
			name="t_Soma";
            break;
		case TriggerSkillID.StatusImmunity:
			name="t_Vaccine";
            break;
		case TriggerSkillID.LastStand:
			name="t_Last_Stand";
            break;
		case TriggerSkillID.Thunderbolt:
			name="t_Indrayani";
            break;
		case TriggerSkillID.PowerupFemales:
			name="t_Yang_Xin";
            break;
		case TriggerSkillID.PowerupMales:
			name="t_Haga_Sigil";
            break;
		case TriggerSkillID.AllScholar:
			name="t_Diploma";
            break;
		case TriggerSkillID.ReverseDebuff:
			name="t_Haryanto";
            break;
		case TriggerSkillID.RaplakanTrap:
			name="t_Maelstrom_Eye";
            break;
		
		case TriggerSkillID.Retribution:
			name="t_Thea's_Ankh";
            break;
		case TriggerSkillID.AllSecretShot:
			name="t_Marcello";
            break;
		}

        // The I2 LocalizedString is built from the raw key. Comparing or returning it converts it
        // back to the translated string.
        I2.Loc.LocalizedString loc = name;
		skillNameToLocalize=name;
		Debug.Log("loc = "+loc);
        // When the lookup yields empty text, the raw key is shown with a "<m>" prefix. For
        // example, a missing "t_Soma" displays as "<m>t_Soma".
        if (loc == string.Empty)
		{
			name = "<m>" + name;
			return name;
		}
        else
		{
			return loc;
		}
    }

	public void ExecuteSkill(){
		// For example, Soma gives the key "d_t_Soma", which is passed to ShowSkillName together
		// with false.
		string nameToDisplay="d_"+skillNameToLocalize;
		Debug.Log("skillNameToLocalize = "+skillNameToLocalize);
		BattleManager.Instance.ShowSkillName(nameToDisplay, false);

		switch(SkillID)
		{
		case TriggerSkillID.SteadfastAllies:
			// The actors variable is declared in the first case and reused by later cases, because
			// all switch sections share one scope.
			List<Actor> actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){

				if(actors[i]!=null){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Steadfast,999,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Shield,15,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Shockwave,15,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Mobilize,15,100);
				}
			}

			break;
		
		case TriggerSkillID.RegenAllies:
			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Regen,999,100,true);
				}
			}
			
			break;
		case TriggerSkillID.CriticalVenomAllies:

			actors=BattleManager.Instance.Allies;
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){

					BattleManager.Instance.CardEffect(actors[i]);
					//Improve the viability of the allies by giving them focused effect
					actors[i].AddOrUpdateTraits(TraitTypes.Focused,999,100,true);

					//Give allies venom
                    actors[i].AddOrUpdateTraits(TraitTypes.Venom, 999, 100, true);
                }

			}
			break;
		case TriggerSkillID.FreeAttackAllies:
			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
					BattleManager.Instance.CardEffect(actors[i]);
					// Each non-null ally's ATB percentage is set outright to 300, whatever its
					// value was, before FreeAttack is added.
					actors[i].CurrentATBPercentage=300;
					actors[i].AddOrUpdateTraits(TraitTypes.FreeAttack,10,100,true);
				}
				
			}
			break;
			
		case TriggerSkillID.AllyRiskyCritical:
			// Only the frontmost ally is affected. Allies[0] must exist and be non-null, since
			// GetFrontmostActor is called on it.
			Actor frontLineAlly=BattleManager.Instance.Allies[0].GetFrontmostActor();

			if(frontLineAlly!=null){
				BattleManager.Instance.CardEffect(frontLineAlly);
				AudioController.Play("cardbuff");
				// Health is cut to a tenth of max, rounded down, before Fierce is granted. For
				// example, MaxHealth 250 gives Health 25.
				frontLineAlly.Health=Mathf.FloorToInt(frontLineAlly.MaxHealth*0.1f);

				frontLineAlly.AddOrUpdateTraits(TraitTypes.Fierce,999,100,true);
			}

			break;
		case TriggerSkillID.FullyHealAllies:
			actors=BattleManager.Instance.Allies;

			// The card flash plays once on the leader, while heal visuals and the heal sound play
			// per ally.
			BattleManager.Instance.CardEffect(BattleManager.Instance.AllyLeader);

			AudioController.Play("cardbuff");
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
				// HealAmount is filled first and Health copied from it, so both end at MaxHealth.
				// For example, an ally at 40/300 ends at 300.
				actors[i].sb.HealAmount=actors[i].MaxHealth;

				actors[i].Health=actors[i].sb.HealAmount;

					BattleManager.Instance.HealEffect(actors[i]);

					AudioController.Play("heal01");
				}

			}
			break;

		case TriggerSkillID.AegisAllies:
			
			actors=BattleManager.Instance.Allies;
			AudioController.Play("cardbuff");

			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
				BattleManager.Instance.CardEffect(actors[i]);
				actors[i].AddOrUpdateTraits(TraitTypes.Aegis,15,100,true);
				}
			}
			break;

		case TriggerSkillID.Timestream:
			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
				BattleManager.Instance.CardEffect(actors[i]);
				actors[i].AddOrUpdateTraits(TraitTypes.Haste,999,100,true);
				}
			}
			
			// Timestream works both ways: allies get Haste with the buff sound, then enemies get
			// Slow with the debuff sound.
			List<Actor> enemies=BattleManager.Instance.Enemies;

			AudioController.Play("carddebuff");

			for(int i=0;i<enemies.Count;i++){
				if(enemies[i]!=null){

				BattleManager.Instance.CardEffect(enemies[i]);

				enemies[i].AddOrUpdateTraits(TraitTypes.Slow,999,100,true);
				}


			}
			
			break;

		case TriggerSkillID.AllDeathblows:
			
			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
				BattleManager.Instance.CardEffect(actors[i]);
				actors[i].AddOrUpdateTraits(TraitTypes.Frenzy,10,100,true);
				
				}
			}
			
			break;

		case TriggerSkillID.FullMagicRestore:

			BattleManager.Instance.RefreshSpell();

			BattleManager.Instance.CardEffect(BattleManager.Instance.AllyLeader);

			AudioController.Play("cardbuff");

			break;

		case TriggerSkillID.StatusImmunity:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Antiparalysis,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Antivenom,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Antiweak,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.AntiCripple,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.AntiOffguard,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Antiburn,-1,100);
					actors[i].AddOrUpdateTraits(TraitTypes.Antislow,-1,100);
				}

			}

			break;

		case TriggerSkillID.LastStand:

			// Allies[0] and Enemies[0] must exist, because GetRandomActor is called on them to
			// pick the sacrifice and the target.
			Actor sacrfice=BattleManager.Instance.Allies[0].GetRandomActor(true);

			Actor target=BattleManager.Instance.Enemies[0].GetRandomActor(true);
			
			sacrfice.MotionModifier=4f;


			BattleManager.Instance.CardEffect(sacrfice);
			AudioController.Play("cardbuff");

			// Timeline: at start the self effect plays on the sacrifice. After 1.5 s the target
			// takes GetDamage with the sacrifice as source and 3 as the second argument, plus a
			// camera shake.
			Sequence LastStandSequence=DOTween.Sequence();
			
			
			LastStandSequence.AppendCallback(()=>{
				
				
				if(sacrfice!=null){
					
					
					BattleManager.Instance.GateToElysiaSelfEffect(sacrfice);
					AudioController.Play("soul_charge");
					
				}
				

				
				
			});
			
			LastStandSequence.AppendInterval(1.5f);
			
			LastStandSequence.AppendCallback(()=>{
				
				
				if(target!=null){
					
					
					
					BattleManager.Instance.GateToElysiaTargetEffect(target);
					target.GetDamage(sacrfice,3,true);

					AudioController.Play("hit_magic");
					CameraShake.instance.ForceShake(0,3);

				}
				
				
			});
			
			LastStandSequence.Play();
			
			// This assignment runs right after Play, before the 1.5 s interval ends. The damage
			// callback therefore fires after the sacrifice's health is already zero. Each null
			// check inside the callbacks is made only when that callback fires.
			sacrfice.Health=0;
			
			break;

		case TriggerSkillID.Thunderbolt:

			List<Actor> enemies1=BattleManager.Instance.Enemies;


			BattleManager.Instance.CardEffect(BattleManager.Instance.AllyLeader);

			AudioController.Play("cardbuff");

			// The rearmost ally is the damage source for every bolt, and its MotionModifier is set
			// to 2 before the sequence starts.
			Actor caster=BattleManager.Instance.Allies[0].GetRearActor(true);
			
			caster.MotionModifier=2f;
			int n = enemies1.Count;
			Sequence ThunderboltSeq=DOTween.Sequence();
			
			// Enemies are struck from the last index down. index copies j so each lambda captures
			// its own value instead of the loop variable's final value. For example, 3 enemies are
			// hit at indices 2, 1, 0.
			for(int j=n-1; j >=0 ; j--){
				int index=j;
				
				ThunderboltSeq.AppendCallback(()=>{
					Actor foe = enemies1[index];
					
					if(foe!=null){
						
						enemies1[index].AddOrUpdateTraits(TraitTypes.Paralysis,10,100,true);
						
						foe.GetDamage(caster,1,false,true);
						
						BattleManager.Instance.ThunderSmallEffect(foe);
						CameraShake.instance.ForceShake(0,3);
						
					}
					
				});
				
				// With 3 enemies, the hits land at 0 s, 0.15 s and 0.30 s, and the sequence ends
				// at 0.45 s. The foe is re-read from the list when each callback fires.
				ThunderboltSeq.AppendInterval(0.15f);
				
				
				
				
			}
			
			ThunderboltSeq.Play();
			
			break;

		case TriggerSkillID.PowerupFemales:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				// The ActorIsFemale filter means allies that aren't flagged as female get nothing,
				// not even the card flash. The male case mirrors this with ActorIsMale.
				if(actors[i]!=null && actors[i].ActorIsFemale){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Charged,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Haste,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Focused,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Frenzy,-2,100,true);

					
					
				}
				
			}


			break;

		case TriggerSkillID.PowerupMales:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null && actors[i].ActorIsMale){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Charged,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Haste,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Focused,20,100,true);
					actors[i].AddOrUpdateTraits(TraitTypes.Frenzy,-2,100,true);
					
					
					
				}
				
			}


			break;

		case TriggerSkillID.AllScholar:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
					BattleManager.Instance.CardEffect(actors[i]);
					actors[i].AddOrUpdateTraits(TraitTypes.Scholar,-1,100,true);
				}

				
			}

			break;

		case TriggerSkillID.ReverseDebuff:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				// Only allies with HasDebuff are processed. Each debuff present maps to a buff:
				// Weak to Charged, Slow to Haste, Venom or Burn to Regen, Defenseless to Shield,
				// Cripple to Focused, and Paralysis to Frenzy.
				if(actors[i]!=null && actors[i].HasDebuff){
					if(actors[i].Traits.ContainsKey(TraitTypes.Weak)&& actors[i]!=null){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Charged,10,100,true);
					}
					
					if(actors[i].Traits.ContainsKey(TraitTypes.Slow)&& actors[i]!=null){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Haste,10,100,true);
					}
					
					if((actors[i].Traits.ContainsKey(TraitTypes.Venom)&& actors[i]!=null)||(actors[i].Traits.ContainsKey(TraitTypes.Burn)&& actors[i]!=null)){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Regen,10,100,true);
					}
					
					if(actors[i].Traits.ContainsKey(TraitTypes.Defenseless)&& actors[i]!=null){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Shield,10,100,true);
					}
					
					if(actors[i].Traits.ContainsKey(TraitTypes.Cripple)&& actors[i]!=null){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Focused,10,100,true);
					}

					if(actors[i].Traits.ContainsKey(TraitTypes.Paralysis)&& actors[i]!=null){
						BattleManager.Instance.CardEffect(actors[i]);
						actors[i].AddOrUpdateTraits(TraitTypes.Frenzy,-2,100,true);
					}
					
					// All the Traits checks above run before RemoveTraits(false), so they read the
					// traits as they stood when the card fired. Fierce and Sharpshooter are then
					// added after the removal.
					actors[i].RemoveTraits(false);
					
					if(actors[i]!=null){
						
						actors[i].AddOrUpdateTraits(TraitTypes.Fierce,-2,100,true);
						actors[i].AddOrUpdateTraits(TraitTypes.Sharpshooter,-2,100,true);
					}
					
					
				}
			}
			
			break;

		case TriggerSkillID.RaplakanTrap:
			
			BattleManager.Instance.CardEffect(BattleManager.Instance.AllyLeader);

			AudioController.Play("cardbuff");

			actors=BattleManager.Instance.Allies;
			
			Actor caster1=BattleManager.Instance.Allies[0].GetRearActor();
			
			caster1.MotionModifier=2f;
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){
					BattleManager.Instance.GloomEffect(actors[i]);
					AudioController.Play("gloom");
					// GetDamage is called on caster1 once per non-null ally, with that ally as the
					// first argument and the gloom effect shown on that ally.
					caster1.GetDamage(actors[i],1,false,true);
					
				}
				
			}
			break;

		case TriggerSkillID.Retribution:
			Actor enemyToDamage=null;
			Actor caster2=null;

			BattleManager.Instance.CardEffect(BattleManager.Instance.AllyLeader);

			AudioController.Play("cardbuff");

			// The rearmost ally is the source, and its GetRandomActor result is the target. The
			// light effect shows at once; damage follows after a 1 s interval.
			caster2 = BattleManager.Instance.Allies[0].GetRearActor(true);
			caster2.MotionModifier=4f;
			enemyToDamage=caster2.GetRandomActor();
			if(enemyToDamage!=null){
				BattleManager.Instance.PiercingLightEffect(enemyToDamage);
			}
			Sequence damageDelay = DOTween.Sequence();
			// The sequence is added to SkillSequenceList here and removed at the end of the damage
			// callback, so it is listed only until the damage resolves.
			BattleManager.Instance.SkillSequenceList.Add(damageDelay);
			damageDelay.AppendInterval(1f);
			damageDelay.AppendCallback(()=>{

				if(enemyToDamage!=null){
					
					
					// A Defenseless target takes GetDamage with factor 2 and KnockbackModifier
					// 200, shows "EXTRA DAMAGE!" and refreshes spells. Any other target takes 1.5
					// instead. Both use AttackType.Dark.
					if(enemyToDamage.Traits.ContainsKey(TraitTypes.Defenseless))
					{
						enemyToDamage.KnockbackModifier=200;
						damageAmount = enemyToDamage.GetDamage(caster2,2,false,true,AttackType.Dark);
						enemyToDamage.sb.ShowText("EXTRA DAMAGE!",Color.yellow,1);
						BattleManager.Instance.RefreshSpell();

					}else{
						damageAmount = enemyToDamage.GetDamage(caster2,1.5f,false,true,AttackType.Dark);
					}
                    
				}
				BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
				
			});
			
			damageDelay.AppendInterval(0.65f);
			
			damageDelay.AppendCallback(()=>{
				List<Actor> actorTohealList=caster2.GetActors(true);
				for(int i=0;i<actorTohealList.Count;i++){
					if(actorTohealList[i]!=null){
						// damageAmount / Count is integer division, done before FloorToInt. For
						// example, 100 damage over 3 actors heals each for 33, and 0 damage heals
						// nothing.
						actorTohealList[i].sb.HealAmount=Mathf.FloorToInt(damageAmount/actorTohealList.Count);
                        actorTohealList[i].Health += actorTohealList[i].sb.HealAmount;
                    }
				}
				
			});
			
			damageDelay.Play();
			
			
			break;

		case TriggerSkillID.AllSecretShot:

			actors=BattleManager.Instance.Allies;
			
			AudioController.Play("cardbuff");
			
			for(int i=0;i<actors.Count;i++){
				if(actors[i]!=null){

					BattleManager.Instance.CardEffect(actors[i]);
					
					actors[i].AddOrUpdateTraits(TraitTypes.AutoAim,999,100,true);

				}
				
			}
			break;

		}

		// This runs after every case, including an ID with no case. Sequences queued above keep
		// playing after the card is hidden and the ID reset.
		SkillID=TriggerSkillID.None;
		BattleManager.Instance.TriggerCardGameObject.SetActive(false);
		BattleManager.Instance.TriggerCardGradeCounter+=50;

	}
}
