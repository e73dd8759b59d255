/*
 * Shows one gem slot in a UI list. SetValue fills the slot from a Gem and picks its sprites by an
 * English gem type taken from the gem's name, while SetEmpty blanks the slot and can hide it.
 * HideBonusEffect and ShowBonusEffect work as a pair: the first makes the last effect labels
 * transparent, and the second fades them back in one by one with a DOTween sequence. SetColor
 * tints every visual part of the slot at once.
 */
using UnityEngine;
using DG.Tweening;

public class EquipmentItem : MonoBehaviour
{
    public bool IsEmpty;
    public bool IsNew;

    public Gem Data;

    public GameObject Info;
    public GameObject NewIndicator;


    public UILabel EmptyLabel;
    public UILabel ItemName;
    public UILabel[] ItemEffect;
    public UISprite ItemIcon;
    public UISprite SpellIcon;
    public UISprite ItemIconBG;
    public UISprite ItemBG;

    public void SetValue(Gem data)
    {
        IsEmpty = false;
        Data = data;
        if (NewIndicator != null)
        {
            if (data.IsNew)
            {
                NewIndicator.SetActive(true);
            }
            else
            {
                NewIndicator.SetActive(false);
            }
        }
        // The gem type is the last space-separated word of the name. Localized words are mapped to
        // English so that sprite names match, and a word with no match is used as it stands.
        string[] nameParts = data.Name.Split(' ');
        string gemType = nameParts[nameParts.Length - 1];
        if (gemType == "ダイヤモンド" || gemType == "алмаз" || gemType == "钻石" || gemType == "鑽石")
        {
            gemType = "Diamond";
        }
        else if (gemType == "アメジスト" || gemType == "аметист" || gemType == "紫水晶")
        {
            gemType = "Amethyst";
        }
        else if (gemType == "トパーズ" || gemType == "топаз" || gemType == "黄晶" || gemType == "黃晶")
        {
            gemType = "Topaz";
        }
        else if (gemType == "ルビー" || gemType == "рубин" || gemType == "红宝石" || gemType == "紅寶石")
        {
            gemType = "Ruby";
        }
        else if (gemType == "アクアマリン" || gemType == "аквамарин" || gemType == "海蓝宝石" || gemType == "海藍寶石")
        {
            gemType = "Aquamarine";
        }
        else if (gemType == "サファイア" || gemType == "сапфир" || gemType == "蓝宝石" || gemType == "藍寶石")
        {
            gemType = "Sapphire";
        }
        else if (gemType == "エメラルド" || gemType == "изумруд" || gemType == "绿宝石" || gemType == "綠寶石")
        {
            gemType = "Emerald";
        }
        // Joins the type with the effect count, so a Ruby with 2 effects gets the sprite "Ruby2".
        ItemIcon.spriteName = gemType + data.Effects.Count;
        ItemBG.spriteName = gemType;
        if (I2.Loc.LocalizationManager.CurrentLanguage == "Japanese" &&
            I2.Loc.LocalizationManager.HasLanguage("Japanese", true, true, true))
        {
            // Spaces are stripped only when Japanese is both the current language and available.
            string temp = data.Name.Replace(" ", string.Empty);
            ItemName.text = temp;
        }
        else
        {
            ItemName.text = data.Name;
        }
        // Labels past the gem's effect count are hidden. If the gem has more effects than there
        // are labels, the extra effects are not shown.
        for (int i = 0; i < ItemEffect.Length; i++)
        {
            if (i < Data.Effects.Count)
            {
                ItemEffect[i].cachedGameObject.SetActive(true);
                ItemEffect[i].text = Data.Effects[i].UpgradeDescription;
            }
            else
            {
                ItemEffect[i].cachedGameObject.SetActive(false);
            }
        }
        Info.SetActive(true);
        if (EmptyLabel != null)
        {
            EmptyLabel.cachedGameObject.SetActive(false);
        }
        if (Data.ContainedSpell != SkillID.None)
        {
            SpellIcon.cachedGameObject.SetActive(true);
            // The sprite is named after the SkillID value's name.
            SpellIcon.spriteName = Data.ContainedSpell.ToString();
        }
        else
        {
            SpellIcon.cachedGameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void SetEmpty(bool hide = false)
    {
        IsEmpty = true;
        Info.SetActive(false);
        ItemBG.spriteName = "Empty";
        if (EmptyLabel != null)
        {
            EmptyLabel.cachedGameObject.SetActive(true);
        }
        // With hide set to false, the slot stays visible and shows its empty state.
        gameObject.SetActive(!hide);
    }

    public void HideBonusEffect(int bonusCount)
    {
        // Walks back from the last label and stops before index 0, so the first label is never
        // touched. With 4 labels and a bonusCount of 2, labels 3 and 2 get alpha 0.
        for (int i = ItemEffect.Length - 1; i > 0 && bonusCount > 0; bonusCount--, i--)
        {
            ItemEffect[i].color = new Color32(255, 192, 98, 0);
        }
    }

    public void ShowBonusEffect(int bonusCount)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        if (bonusCount > 0)
        {
            // With 4 labels and a bonusCount of 2, this runs for indices 2 and 3. Each tween is
            // appended, so they play one after another after a 0.5 s wait, each taking 1 s to
            // reach alpha 0.75.
            for (int i = ItemEffect.Length - bonusCount; i <= ItemEffect.Length - 1; i++)
            {
                // Copies the index so that each lambda captures its own value instead of the
                // shared loop variable.
                int idx = i;
                seq.Append(DOTween.To(() => ItemEffect[idx].alpha, x => ItemEffect[idx].alpha = x, 0.75f, 1f)
                    .SetEase(Ease.OutQuad));
            }
        }
        seq.Play();
    }

    public void SetColor(Color newColor)
    {
        // Sets the whole color, alpha included, so it also overrides any alpha left by
        // HideBonusEffect.
        ItemBG.color = newColor;
        ItemIcon.color = newColor;
        ItemIconBG.color = newColor;
        SpellIcon.color = newColor;
        if (EmptyLabel != null)
        {
            EmptyLabel.color = newColor;
        }
        ItemName.color = newColor;
        for (int i = 0; i < ItemEffect.Length; i++)
        {
            ItemEffect[i].color = newColor;
        }
    }
}
