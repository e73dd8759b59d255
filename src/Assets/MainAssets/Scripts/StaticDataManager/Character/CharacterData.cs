/*
 * Serializable static stats for one character type, deserialized as a list by
 * CharacterDataManager. The manager keys each entry by CharacterType and replaces the name, title
 * and description with localized text. Fields with initializers keep those defaults whenever the
 * XML omits them, because XmlSerializer builds each object through its default constructor and
 * sets only the elements it finds.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterData
{
    /// <summary>
    /// Holds the raw text from XML. CharacterDataManager overwrites these three strings at load
    /// time through I2 localization when the converted text is non-empty.
    /// </summary>
    public string CharacterName;
    public string CharacterTitle;
    public string CharacterDescription;

    [EnumOrder(typeof(CharacterTypes))]
    public CharacterTypes CharacterType;
    [EnumOrder(typeof(CharacterTypes))]
    public CharacterTypes CharacterPrefab;
    public CharacterCategory Category;
    public AttackType AttackType;
    public bool isBoss;

    public int MaxHealth;
    public int Concentration;
    public float BreakPointRechargeRate;
    public int ATBRechargeRate;
    public float Range;
    public bool isRanged;

    public int SlashingDamage;
    public int PiercingDamage;
    public int CrushingDamage;
    public int NetherDamage;

    public int SlashingDefense;
    public int PiercingDefense;
    public int CrushingDefense;
    public float ReductionModifier;

    public float CriticalRate = 10;

    public int MaxHealthGrowth;
    public int ATBRechargeRateGrowth;
    public int SlashingDamageGrowth;
    public int PiercingDamageGrowth;
    public int CrushingDamageGrowth;
    public int NetherDamageGrowth;
    public int EXP = 100;
    public int Aggressiveness;
    public int SkillDependencies;
    public int RevivableDuration = 30;

    public bool CanCombo;
    public bool CanBlock;
    public float DashMinimumSpeed = 120f;
    public float DashDivider = 0.2f;
    public float FrontLandingSpeed = 80f;
    public float BackLandingSpeed = 80f;
    public Vector3 ShadowScale = Vector3.one;
    public Vector3 CameraOffset = Vector3.zero;
    public string[] DefaultProjectileList;
    [EnumOrder(typeof(VFXType))]
    public VFXType[] VFXList;
    [EnumOrder(typeof(ProjectileType))]
    public ProjectileType[] ProjectileList;
    [EnumOrder(typeof(TraitTypes))]
    public TraitTypes[] BaseTraits;
    [EnumOrder(typeof(SkillID))]
    public SkillID[] Skills;
    [EnumOrder(typeof(SkillID))]
    public SkillID[] DeathblowList;

    public Vector3 CenterPosition;
    public Vector3 ShadowOffset;
    public float SideStepOffset;
    public float SideStepArea;
}
