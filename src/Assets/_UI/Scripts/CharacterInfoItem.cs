using UnityEngine;
using System.Collections.Generic;

public class CharacterInfoItem : MonoBehaviour
{
    public CharacterData Data;

    public UILabel CharacterNameLabel;
    public UISprite CharacterPortrait;

    public List<SkillID> AvailableDeathblow;

    /// <summary>
    /// Rebuilds AvailableDeathblow from scratch. It keeps only the character's deathblows that are
    /// unlocked, in their DeathblowList order.
    /// </summary>
    public void SetCharacter(CharacterData data)
    {
        Data = data;

        AvailableDeathblow = new List<SkillID>();
        for (int i = 0; i < Data.DeathblowList.Length; i++)
        {
            if (GeneralDataManager.Instance.UnlockedDeathblow.Contains(Data.DeathblowList[i]))
            {
                AvailableDeathblow.Add(Data.DeathblowList[i]);
            }
        }

        CharacterNameLabel.text     = data.CharacterName;
        // The sprite name is the fixed prefix plus the name in lower case; for example, "Hero"
        // gives "UI_potraithero".
        CharacterPortrait.spriteName = "UI_potrait" + data.CharacterName.ToLower();
    }
}
