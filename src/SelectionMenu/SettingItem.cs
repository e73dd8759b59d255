/*
 * One settings-menu row, which is either a two-choice option kept on GeneralDataManager or a
 * numeric level drawn as a bar of sprites. AddValue applies a left or right step. For the named
 * toggle types the sign of the step picks a choice and pushes it to Screen, QualitySettings or
 * PlayerPrefs; for any other type it moves and clamps Value. Either way it then calls UpdateUI,
 * which lights the chosen label white and greys the other, or shows the first Value bar sprites.
 * SetColor tints the row, and SetValue restarts a looping pulse of the left/right indicator.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class SettingItem : MonoBehaviour
{
    public Transform LeftRightIndicator;
    public UISprite[] BarSprite;
    public UILabel[] Options;
    public UISprite ItemBG;
    public UILabel ItemName;
    public UILabel ItemDesc;
    
    public string SettingType;
    /// <summary>
    /// Only bar-type rows read Value; toggle rows take their state from GeneralDataManager.
    /// </summary>
    public int Value;

    /// <summary>
    /// Value is stored without clamping here. Stopping by name before starting keeps a single
    /// LeftRightAnimation loop running.
    /// </summary>
    public void SetValue(int value)
    {
        Value = value;
        UpdateUI();

        StopCoroutine("LeftRightAnimation");
        StartCoroutine("LeftRightAnimation");
    }

    public void AddValue(int addedValue)
    {
        //Pc Settings
        if (SettingType == "fullscreen")
        {
            // A step of zero changes no flag but still reapplies the stored fullscreen mode to the
            // screen.
            if(addedValue>0)
            {
                GeneralDataManager.Instance.PCFullScreen = true;
            }
            else if(addedValue < 0)
            {
                GeneralDataManager.Instance.PCFullScreen = false;
            }
            Screen.fullScreen = GeneralDataManager.Instance.PCFullScreen;
            // Reapplies the display's current width and height with the new mode.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, GeneralDataManager.Instance.PCFullScreen);
        }

        else if(SettingType == "graphics")
        {
            if (addedValue > 0)
            {
                GeneralDataManager.Instance.PcLowSpecOn = false;
            }
            else if (addedValue < 0)
            {
                GeneralDataManager.Instance.PcLowSpecOn = true;
            }
        }

        else if(SettingType == "vsync")
        {
            if (addedValue > 0)
            {
                GeneralDataManager.Instance.PCVsync = true;
                // A vSyncCount of 1 waits for every vertical blank, and 0 turns the wait off.
                QualitySettings.vSyncCount = 1;
            }
            else if (addedValue < 0)
            {
                GeneralDataManager.Instance.PCVsync = false;
                QualitySettings.vSyncCount = 0;
            }
        }

        else if(SettingType == "resolution")
        {
            if (addedValue > 0)
            {
                // Only the height is stored. UpdateUI lights the 1080 label for exactly 1080 and
                // treats any other value as 720.
                GeneralDataManager.Instance.PCResolution = 1080;
                Screen.SetResolution(1920, 1080, GeneralDataManager.Instance.PCFullScreen);
            }
            else if (addedValue < 0)
            {
                GeneralDataManager.Instance.PCResolution = 720;
                Screen.SetResolution(1280, 720, GeneralDataManager.Instance.PCFullScreen);
            }
        }
        
        else if(SettingType == "language")
        {
            if (addedValue > 0)
            {
                GeneralDataManager.IsJapaneseVoice = false;
                // The static flag changes at once, while PlayerPrefs keeps the choice under
                // "VoiceLanguage".
                PlayerPrefs.SetString("VoiceLanguage", "English");
            }
            else if (addedValue < 0)
            {
                GeneralDataManager.IsJapaneseVoice = true;
                PlayerPrefs.SetString("VoiceLanguage", "Japanese");
            }
        }

        else
        {
            Value += addedValue;
            // Example: with 5 bar sprites, AddValue(1) from 5 gives 6, clamped back to 5, and
            // AddValue(-1) from 0 stays at 0.
            Value = Mathf.Clamp(Value, 0, BarSprite.Length);
        }
        
        UpdateUI();
    }

    public void UpdateUI()
    {
        //Pc Settings
        if (SettingType == "fullscreen")
        {
            // For fullscreen, vsync and resolution, a positive step sets the state that lights
            // Options[1], and a negative step lights Options[0].
            if(GeneralDataManager.Instance.PCFullScreen)
            {
                Options[1].color = Color.white;
                Options[0].color = new Color32(105, 105, 105, 255);
            }
            else
            {
                Options[0].color = Color.white;
                Options[1].color = new Color32(105, 105, 105, 255);
            }
        }

        else if (SettingType == "graphics")
        {
            // Low spec is set by a negative step, so it lights Options[0], and a positive step
            // lights Options[1].
            if (GeneralDataManager.Instance.PcLowSpecOn)
            {
                Options[0].color = Color.white;
                Options[1].color = new Color32(105, 105, 105, 255);
            }
            else
            {
                Options[1].color = Color.white;
                Options[0].color = new Color32(105, 105, 105, 255);
            }
        }

        else if (SettingType == "vsync")
        {
            if (GeneralDataManager.Instance.PCVsync)
            {
                Options[1].color = Color.white;
                Options[0].color = new Color32(105, 105, 105, 255);
            }
            else
            {
                Options[0].color = Color.white;
                Options[1].color = new Color32(105, 105, 105, 255);
            }
        }

        else if (SettingType == "resolution")
        {
            if (GeneralDataManager.Instance.PCResolution == 1080)
            {
                Options[1].color = Color.white;
                Options[0].color = new Color32(105, 105, 105, 255);
            }
            else
            {
                Options[0].color = Color.white;
                Options[1].color = new Color32(105, 105, 105, 255);
            }
        }

        else if (SettingType == "language")
        {
            // A positive step selects English, which lights Options[0]; Japanese lights
            // Options[1].
            if (GeneralDataManager.IsJapaneseVoice)
            {
                Options[1].color = Color.white;
                Options[0].color = new Color32(105, 105, 105, 255);
            }
            else
            {
                Options[0].color = Color.white;
                Options[1].color = new Color32(105, 105, 105, 255);
            }
        }

        else
        {
            for (int i = 0; i < BarSprite.Length; i++)
            {
                // Sprite i shows only when i < Value, so a Value of 3 shows sprites 0, 1 and 2.
                BarSprite[i].cachedGameObject.SetActive(i < Value);
            }
        }
    }

    public void SetColor(Color newColor)
    {
        ItemBG.color = newColor;
        ItemName.color = newColor;
        ItemDesc.color = newColor;

        for (int i = 0; i < BarSprite.Length; i++)
        {
            BarSprite[i].color = newColor;
        }

        // The comparison is exact, so any tint other than pure white hides the indicator.
        LeftRightIndicator.gameObject.SetActive(newColor == Color.white);
    }

    /// <summary>
    /// Each pass tweens the indicator's X scale toward whichever of 0.95 or 1 it is not near, over
    /// one second. The one-second wait matches the tween length, so the pulse alternates until the
    /// coroutine is stopped.
    /// </summary>
    public IEnumerator LeftRightAnimation()
    {
        while (true)
        {
            if (LeftRightIndicator.localScale.x > 0.95f)
            {
                LeftRightIndicator.DOScaleX(0.95f, 1f).SetEase(Ease.InBounce);
            }
            else
            {
                LeftRightIndicator.DOScaleX(1f, 1f).SetEase(Ease.OutBounce);
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
