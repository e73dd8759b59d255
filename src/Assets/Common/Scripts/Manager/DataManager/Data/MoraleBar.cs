/*
 * Shows and hides the morale bar with DOTween fades and scales, and keeps a static Instance set in
 * Awake for other code to reach. Awake raises the text label for Japanese and Chinese languages,
 * and Start sizes the fill sprite from the current morale. Show and Hide each kill the other's
 * sequence by id before starting their own, so a quick toggle can't let a stale hide deactivate
 * the bar.
 */
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class MoraleBar : MonoBehaviour
{
    public static MoraleBar Instance;

    public UISprite MoraleBarSprite;
    public UISprite MoraleBarSpriteBG;    
    public UIWidget MoraleBarBody;
    public Transform MoraleBarInfo;
    public UILabel MoraleBarText;	
    
    [HideInInspector]
    public bool IsVisible;
    
    private void Awake()
    {
        Instance = this;
        IsVisible = true;
        
        if ((LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage("Japanese")) ||
            (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage("Chinese")) ||
            (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage("TraditionalChinese")))
        {
            MoraleBarText.transform.localPosition = new Vector3( -220f, 40, 0f);
        }
        else
        {
            MoraleBarText.transform.localPosition = new Vector3( -220, 26, 0f);
        }
    }

    // Use this for initialization
    void Start()
    {
        if(GeneralDataManager.Instance.Morale < 100){
            // Width is morale times 5.5, so a morale of 40 gives 220; values of 100 or more are
            // capped at 550.
            MoraleBarSprite.width = (int)(GeneralDataManager.Instance.Morale*5.5);        
        }else{
            MoraleBarSprite.width = (int)(100*5.5f);
        }
    }

    public void Show()
    {
        DOTween.Kill("HideSelection");

        IsVisible = true;
        // Alpha is reset before activation so the fade-in starts from invisible.
        MoraleBarBody.alpha = 0;
        gameObject.SetActive(true);
        
        var sequenceZoomIn = DOTween.Sequence()
			.SetId("ShowMorale");

		sequenceZoomIn.AppendCallback(() =>
		{
			DOTween.To(() => MoraleBarBody.alpha, x => MoraleBarBody.alpha = x, 1, 0.2f).SetEase(Ease.OutQuad);
			// Scale jumps to 1.2 and then shrinks to 1, and Hide reverses this back to 1.2.
			MoraleBarBody.cachedTransform.localScale = new Vector3(1.2f,1.2f,1.2f);
			MoraleBarBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
			
            MoraleBarInfo.localPosition = new Vector3( -630f, 460f, 0f);
			MoraleBarInfo.DOLocalMoveX(-630, 0.1f).SetEase(Ease.OutQuad);
            
            WorldMapManager.Instance.SetBlur( false );
		});
		sequenceZoomIn.Play();
    }
    
    public void Hide( bool setBlur = false )
    {
        DOTween.Kill("ShowMorale");

        var sequenceZoomIn = DOTween.Sequence()
			.SetId("HideSelection");

		sequenceZoomIn.AppendCallback(() =>
		{
            // IsVisible is cleared only once the sequence runs, not when Hide is called.
            IsVisible=false;
			DOTween.To(() => MoraleBarBody.alpha, x => MoraleBarBody.alpha = x, 0, 0.2f).SetEase(Ease.OutQuad);
			MoraleBarBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
            
			MoraleBarInfo.DOLocalMoveX(-630, 0.1f).SetEase(Ease.OutQuad);
            WorldMapManager.Instance.SetBlur( setBlur );
		});

		// Matches the 0.2 s fade, so the object is deactivated after it has faded out.
		sequenceZoomIn.AppendInterval(0.2f);
		sequenceZoomIn.AppendCallback(() =>
		{
            gameObject.SetActive(false);
        });

		sequenceZoomIn.Play();
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
