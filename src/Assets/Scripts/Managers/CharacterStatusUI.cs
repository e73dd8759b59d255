using UnityEngine;

// One troop member's panel in the battle UI: portrait, HP bars, dead icon and the upgrade icons gathered this stage.
public class CharacterStatusUI : MonoBehaviour
{
    public UISprite CharacterPortrait;
    public UISprite CharacterHPSprite;
    public UISprite CharacterHPFrameSprite;
    public UISprite CharacterHPFrameBGSprite;
    public HPSlider CharacterHPBackground;
    public UISprite CharacterDeadIcon;
    public UISprite[] UpgradeIcons;
    public UILabel[] UpgradeStackLabels;

    public int IconCounter { get; private set; }

    // Shows the icon in its slot if it has one, else in the next free slot, with its stack count.
    public void AddUpgradeIcon(UpgradeEffectIcon icon, int stackNumber)
    {
        string spriteName = "Icon_" + icon;
        int index = 0;
        while (index < IconCounter && UpgradeIcons[index].spriteName != spriteName)
        {
            index++;
        }
        if (index >= UpgradeIcons.Length)
        {
            return;
        }
        if (index == IconCounter)
        {
            IconCounter++;
        }

        UpgradeIcons[index].spriteName = spriteName;
        UpgradeStackLabels[index].text = stackNumber > 1 ? "x" + stackNumber : string.Empty;
        ShowIcons(IconCounter);
    }

    // Shows the first count icons (restored from a checkpoint), hides the rest.
    public void ShowIcons(int count)
    {
        IconCounter = Mathf.Min(count, UpgradeIcons.Length);
        for (int i = 0; i < UpgradeIcons.Length; i++)
        {
            UpgradeIcons[i].gameObject.SetActive(i < IconCounter);
        }
    }

    public void Reset()
    {
        ShowIcons(0);
    }
}
