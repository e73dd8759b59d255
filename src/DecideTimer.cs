/*
 * Sets a timer sprite's fill and shifts its colour from green at 1 through yellow at 0.5 to red at
 * 0.
 */
using UnityEngine;

public class DecideTimer : MonoBehaviour
{
    public UISprite TimerFill;
    
    public void SetValue(float fillAmount)
    {
        TimerFill.fillAmount = fillAmount;
        TimerFill.color      = new Color(2f * (1f - fillAmount), 2f * fillAmount, 0f);
    }
}
