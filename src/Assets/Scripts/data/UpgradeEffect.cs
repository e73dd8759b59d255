/*
 * Applies one upgrade effect to the running battle when ActivateEffect is called, reading the
 * amount once from UpgradeParameter[0]. Effect types that change the battle or the stage as a
 * whole call BattleManager or StageManager and return at once. Every other type goes through a
 * second switch that runs for each actor GetTargets picks, turning the amount into a factor
 * (amount / 100) for the stat changes and, through AddIcon, showing an icon on actors that hold a
 * formation slot. Reinforce brings fallen party members back with a share of their maximum health.
 * All shared state is read from BattleManager.Instance and StageManager, so both must be set up
 * before any call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// One effect of an upgrade card, applied in battle to the allies TargetCode (a CharacterTypes) names.
// UpgradeParameter[0] is the amount (percent for the stat types), or the skill, slot or trait the type names.
[Serializable]
public class UpgradeEffect
{
    public int TargetCode;
    public UpgradesType UpgradeEffectType;
    public int[] UpgradeParameter;
    public bool AllAllies;                  // every ally in the party, not only the target

    public UpgradeEffect()
    {
    }

    public UpgradeEffect(int targetCode, UpgradesType type, int[] parameter, bool allAllies)
    {
        TargetCode = targetCode;
        UpgradeEffectType = type;
        UpgradeParameter = parameter;
        AllAllies = allAllies;
    }

    public void ActivateEffect()
    {
        BattleManager battle = BattleManager.Instance;
        // A null or empty parameter array gives 0 here instead of throwing. For example, [25]
        // gives value 25 and factor 0.25.
        int value = UpgradeParameter != null && UpgradeParameter.Length > 0 ? UpgradeParameter[0] : 0;
        float factor = value / 100f;

        switch (UpgradeEffectType)
        {
            case UpgradesType.ReduceCooldown:
                battle.UpgradeSpellRechargeRate(value);
                return;
            case UpgradesType.Refresh:
                battle.RefreshSpell();
                return;
            case UpgradesType.SlowerDecay:
                // The factor is negated before it is passed on, so 20 adds -0.2 to the morale
                // decay factor.
                StageManager.AddMoraleDecayFactor(-factor);
                return;
            case UpgradesType.LongerChain:
                battle.UpgradeChainTime();
                return;
            case UpgradesType.ChainModifierUp:
                battle.UpgradeChainModifierLimit();
                return;
            case UpgradesType.CardPlus:
                // Extra cards add up across effects, while SameColor below overwrites any earlier
                // value.
                StageManager.StageProgress.ExtraCards += value;
                return;
            case UpgradesType.SameColor:
                StageManager.StageProgress.SameCardsAlignment = value;
                return;
            case UpgradesType.SlotTrait:
                // This case needs three parameters: [0] is passed as the slot, [1] is cast to
                // TraitTypes, and [2] is passed as is.
                battle.UpdateComboSlotTraits(value, (TraitTypes)UpgradeParameter[1], UpgradeParameter[2]);
                return;
            case UpgradesType.SlotMultiplier:
                // The second parameter is a percent, so 150 becomes a modifier of 1.5.
                battle.UpdateComboSlotModifier(value, UpgradeParameter[1] / 100f);
                return;
            case UpgradesType.SlotSuper:
                battle.UpdateComboSlotSuper(value, true);
                return;
            case UpgradesType.SlotSuperPositionChange:
                battle.UpdateComboSlotCount(value);
                return;
            case UpgradesType.TriggerSkill:
                // The skill is set before the trigger card object is shown.
                battle.ActionTrigger.SetSkill((TriggerSkillID)value);
                battle.TriggerCardGameObject.SetActive(true);
                return;
            case UpgradesType.MoraleRecover:
                // Morale is capped at 100, so 90 + 25 gives 100.
                StageManager.StageProgress.PlayerMorale = Mathf.Min(100f, StageManager.StageProgress.PlayerMorale + value);
                return;
            case UpgradesType.Reinforce:
                Reinforce(factor);
                return;
            case UpgradesType.SpellUpgrade:
                return;                     // a spell gem: it gives the spell, not a battle effect
        }

        // Only types not handled above get here, and a type found in neither switch does nothing.
        // Plus and Set types both receive the same factor.
        foreach (Actor actor in GetTargets())
        {
            switch (UpgradeEffectType)
            {
                case UpgradesType.HpPlus: actor.UpgradeHP(factor); AddIcon(actor, UpgradeEffectIcon.HPUp); break;
                case UpgradesType.HpSet: actor.SetHP(factor); AddIcon(actor, UpgradeEffectIcon.HPUp); break;
                case UpgradesType.AtkPlus: actor.UpgradeATK(factor); AddIcon(actor, UpgradeEffectIcon.AttackUp); break;
                case UpgradesType.AtkSet: actor.SetATK(factor); AddIcon(actor, UpgradeEffectIcon.AttackUp); break;
                case UpgradesType.DefPlus: actor.UpgradeDEF(factor); AddIcon(actor, UpgradeEffectIcon.DefenseUp); break;
                case UpgradesType.DefSet: actor.SetDEF(factor); AddIcon(actor, UpgradeEffectIcon.DefenseUp); break;
                case UpgradesType.ApRechargePlus: actor.UpgradeAPRechargeRate(factor); AddIcon(actor, UpgradeEffectIcon.APSpeedUp); break;
                case UpgradesType.ApRechargeSet: actor.SetAPRechargeRate(factor); AddIcon(actor, UpgradeEffectIcon.APSpeedUp); break;
                case UpgradesType.BlockRateUp: actor.UpgradeBlock(factor); AddIcon(actor, UpgradeEffectIcon.BlockRateUp); break;
                case UpgradesType.BlockRateSet: actor.SetBlock(factor); AddIcon(actor, UpgradeEffectIcon.BlockRateUp); break;
                case UpgradesType.CriticalRateUp: actor.UpgradeCriticalRate(factor); AddIcon(actor, UpgradeEffectIcon.CriticalChanceUp); break;
                case UpgradesType.CriticalRateSet: actor.SetCriticalRate(factor); AddIcon(actor, UpgradeEffectIcon.CriticalChanceUp); break;
                // GiveTrait reads [0] as the trait and [1] as its amount, and it adds no icon.
                case UpgradesType.GiveTrait: actor.AddOrUpdateTraits((TraitTypes)value, UpgradeParameter[1]); break;
            }
        }
    }

    // The living allies the effect names (the leader too, as "Princess" in either story).
    List<Actor> GetTargets()
    {
        BattleManager battle = BattleManager.Instance;
        // The list is a copy, so adding the leader leaves the battle's Allies list unchanged.
        List<Actor> party = new List<Actor>(battle.Allies);
        if (battle.AllyLeader != null)
        {
            party.Add(battle.AllyLeader);
        }

        CharacterTypes target = (CharacterTypes)TargetCode;
        // In the Legate version, a Princess code is mapped to Legate.
        if (target == CharacterTypes.Princess && GeneralDataManager.Instance.Version == GameVersion.Legate)
        {
            target = CharacterTypes.Legate;
        }

        List<Actor> targets = new List<Actor>();
        for (int i = 0; i < party.Count; i++)
        {
            bool isLeader = party[i] == battle.AllyLeader;
            // An actor matches when the name of its character type starts with the target's name,
            // so one code can cover every type sharing that prefix. AllAllies adds each
            // non-leader; the leader is added only through a name match.
            if ((AllAllies && !isLeader) || party[i].BaseStats.CharacterType.ToString().StartsWith(target.ToString()))
            {
                targets.Add(party[i]);
            }
        }
        return targets;
    }

    static void AddIcon(Actor actor, UpgradeEffectIcon icon)
    {
        // The icon is added only when GetActorFormation returns 0 or more.
        if (BattleManager.Instance.GetActorFormation(actor.BaseStats.CharacterType) >= 0)
        {
            BattleManager.Instance.AddUpgradeEffectIcon(actor, icon, 1);
        }
    }

    // Brings back the fallen members of the party with the given share of their health.
    static void Reinforce(float healthFactor)
    {
        BattleManager battle = BattleManager.Instance;
        List<int> fallen = battle.GetListOfFallenAllies();
        for (int i = 0; i < fallen.Count; i++)
        {
            // Negative entries in the fallen list are skipped.
            if (fallen[i] < 0)
            {
                continue;
            }
            Actor actor = battle.SummonCharacter(StageManager.StageProgress.PartySetup[fallen[i]], new Vector3(-200, 0, -30), false);
            if (actor != null)
            {
                // Health is rounded down and never drops below 1. For example, max 250 with factor
                // 0.3 gives 75, and factor 0 gives 1.
                actor.Health = Mathf.Max(1, Mathf.FloorToInt(actor.MaxHealth * healthFactor));
            }
        }
    }
}
