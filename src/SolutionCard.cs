/*
 * Drives one choice card. SetupCard fills its text and sprites from card data and copies the
 * data's stage effects into public fields. PickCard applies those effects and plays a pick
 * animation, and the fade methods run short alpha coroutines on the background. On a stage that is
 * already in the cleared list, the card shows a generic upgrade title and art, and picking it
 * applies none of the copied effects.
 */
using System.Collections;
using UnityEngine;

public class SolutionCard : MonoBehaviour
{
    public UISprite CardBG;
    public UISprite GhostTexture;

    public UISprite CardImage;
    public UISprite CardFrame;
    public UILabel  TitleText;
    public UILabel  DescriptionText;
    
    public UISprite ButtonSprite;
    
    public bool IsAvailable;
    public AlignmentType CardAlignment;
    public int CardNumber;
    public string AssignedButton;
    public int ChaosOrderModifier;
    public string Notification;
    public StageID UnlockedStageID;
    public CharacterTypes AffectedCharacter;
    public SideStoryCardType AffectedSideStory;
    public int AffectedSideStoryModifier;
    public string ExemplarBackstoryID;

    public void SetupCard(string cardDescription, string buttonType, AlignmentType cardAlignment, int cardNumber, SolutionCardData cardData)
    {
        GhostTexture.cachedGameObject.SetActive(false);
        DescriptionText.text = cardDescription;

        AssignedButton = buttonType;
        ButtonSprite.spriteName = InputManager.ButtonSpriteNames[buttonType];
        // Only the first card shows its button icon.
        ButtonSprite.cachedGameObject.SetActive(cardNumber == 1);

        CardNumber = cardNumber;
        CardAlignment = cardAlignment;
        // Sprite names use the alignment's integer value plus one, so value 0 gives CARD_border01
        // and CARD_outline01.
        CardBG.spriteName = "CARD_border0" + ((int)cardAlignment + 1);
        CardFrame.spriteName = "CARD_outline0" + ((int)cardAlignment + 1);
        
        string titleIDString     = "s_" + cardData.Type;

        if (GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
        {
            // The key goes through an I2 Localization LocalizedString, so the label receives the
            // translated text for that key.
            I2.Loc.LocalizedString levelUpString = "s_Upgrade";
            TitleText.text = levelUpString;
            CardImage.spriteName = "CARD_art" + 21;
        }
        else
        {
            I2.Loc.LocalizedString titleString = titleIDString;
            TitleText.text = titleString;
            // Image IDs below 10 get a leading zero: ID 7 gives CARD_art07, and ID 12 gives
            // CARD_art12.
            CardImage.spriteName = "CARD_art" + (cardData.ImageID < 10 ? "0" + cardData.ImageID : cardData.ImageID.ToString());

        }
        
        ChaosOrderModifier = cardData.ChaosOrderModifier;
        Notification = cardData.ChaosOrderNotification;
        UnlockedStageID = cardData.UnlockedStageID;
        AffectedCharacter = cardData.AffectedCharacter;
        AffectedSideStory = cardData.AffectedSideStory;
        AffectedSideStoryModifier = cardData.AffectedSideStoryModifier;
        ExemplarBackstoryID = cardData.ExemplarBackstoryID;
    }

    public void SetCardAlpha(float alpha)
    {
        CardBG.alpha = alpha;
    }

    public void FadeInCard()
    {
        StartCoroutine(FadeInProcess());
    }

    private IEnumerator FadeInProcess()
    {
        // Runs 51 steps from alpha 0 to 1. WaitForSeconds resumes no sooner than the next frame,
        // so the fade lasts about 51 frames.
        for (int i = 0; i <= 50; i++)
        {
            CardBG.alpha = i / 50f;
            yield return new WaitForSeconds(0.001f);
        }
    }

    public void PickCard()
    {
        // Uses the same cleared-stage check as SetupCard. A card shown as a generic upgrade
        // changes no chaos order, side story, backstory or unlock state, but still animates.
        if (!GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
        {
            BattleManager.Instance.ChaosOrderModifier +=  ChaosOrderModifier;
            if (AffectedSideStory != SideStoryCardType.None)
            {
                StageManager.Instance.SidestoryModifier[AffectedSideStory] += AffectedSideStoryModifier;
            }
        
            if (!string.IsNullOrEmpty(ExemplarBackstoryID))
            {
                StageManager.Instance.UnlockedExemplarBackstory.Add(ExemplarBackstoryID);
            }

            if (!string.IsNullOrEmpty(Notification))
            {
                ChaosOrderNotificationPopup.Instance.Show(Notification, true);
            }
                
            if (UnlockedStageID != StageID.NONE)
            {
                StageManager.Instance.UnlockedStageID = UnlockedStageID;
            }   
        }
        
        StartCoroutine(CardPickAnimation());
    }

    private IEnumerator CardPickAnimation()
    {
        // The ghost copies the frame sprite, so the expanding outline matches the card's
        // alignment.
        GhostTexture.spriteName = CardFrame.spriteName;
        GhostTexture.cachedGameObject.SetActive(true);
        GhostTexture.transform.localScale = Vector3.one;
        
        // Runs 151 steps. The ghost grows from scale 1 at i = 150 to 1.5 at i = 0 while its alpha
        // falls from 0.5 to 0. The background fades only during the last 50 steps, from 0.98 to 0.
        for (int i = 150; i >= 0; i--)
        {
            float scaleFactor = 1 + ((150 - i) / 300f);
            
            if (i / 50f < 1)
            {
                CardBG.color = new Color(1, 1, 1, i / 50f);
            }
            
            GhostTexture.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            GhostTexture.alpha = i / 300f;
            yield return new WaitForSeconds(0.005f);
        }
    }

    public void FadeOutCard()
    {
        StartCoroutine(FadeOutProcess());
    }

    private IEnumerator FadeOutProcess()
    {
        // Mirrors FadeInProcess, from alpha 1 down to 0 over 51 steps.
        for (int i = 50; i >= 0; i--)
        {
            CardBG.alpha = i / 50f;
            yield return new WaitForSeconds(0.001f);
        }
    }
}
