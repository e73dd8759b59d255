using System;
using System.Collections.Generic;

// One upgrade card (a "decree"): its effects, alignment and how often it is dealt.
// [Serializable]: gems keep their sets in the BinaryFormatter save.
[Serializable]
public class UpgradeSet
{
    public string UpgradeID;                // "<CharacterTypes>_<AlignmentType>_<name>"
    public AlignmentType UpgradeAlignment;
    public string UpgradeDescription;
    public string UpgradeDetailDescription;
    public int BaseQuantity;                // copies dealt into the stage's card stack
    public int Rarity;
    public bool Unlocked;
    public bool Equippable;                 // may go into a gem
    public List<UpgradeEffect> SetEffects = new List<UpgradeEffect>();

    public UpgradeSet()
    {
    }

    public UpgradeSet(string id, AlignmentType alignment, string description, int baseQuantity, int rarity, bool unlocked, bool equippable)
    {
        UpgradeID = id;
        UpgradeAlignment = alignment;
        UpgradeDescription = description;
        BaseQuantity = baseQuantity;
        Rarity = rarity;
        Unlocked = unlocked;
        Equippable = equippable;
    }

    // A spell card is not dealt while its spell is already equipped.
    public bool IsAvailable()
    {
        for (int i = 0; i < SetEffects.Count; i++)
        {
            if (SetEffects[i].UpgradeEffectType == UpgradesType.SpellUpgrade &&
                GeneralDataManager.Instance.EquipedSpellList.Contains((SkillID)SetEffects[i].UpgradeParameter[0]))
            {
                return false;
            }
        }
        return SetEffects.Count > 0;
    }
}
