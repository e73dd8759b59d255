/*
 * Drives one actor's floating battle HUD. Initialize stores the actor, points the three follow
 * anchors at the actor's anchors, and assigns the actor's event delegates (perfect block,
 * critical, health, break, traits, ATB, cast, cast release). Those handlers update the sprites
 * here and, for bosses and troop-input actors, BattleManager's shared bars and troop buttons.
 * Floating text goes through DamageText, and most callers skip it if that text is already showing.
 * A non-boss enemy's health change shows LowerUI for five seconds through ShowHealthBar. Update
 * reads m_actor, so it relies on Initialize having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;


public class StatusBar : MonoBehaviour
{
    #region public variables
    /// <summary>
    /// Initialize sets each anchor's target; UpperUI's visibility changes drive the troop buttons
    /// and cast bar, and ShowHealthBar and HideHealthBar toggle LowerUI.
    /// </summary>
    public UIFollowTarget UpperUI;
    public UIFollowTarget MidUI;
    public UIFollowTarget LowerUI;
    #endregion

    #region private variables

    /// <summary>
    /// Initialize enables these AP and button sprites only for inputs ordered after Square in
    /// Actor.PlayerTroopInputs.
    /// </summary>
    [SerializeField] private UISprite APForeground;
    [SerializeField] private UISprite APBackground;
    public UISprite APUsableIndicator;
    public UISprite ButtonForeground;
    public UISprite ButtonBackground;
    public UISprite APFullIndicator;

    #region old variables
    [SerializeField] private UISprite CastBar;
    [SerializeField] private UISprite HealthBar;
    [SerializeField] private HPSlider HealthBarBackground;
    [SerializeField] private UISprite HealthBarFrameBackground;
    [SerializeField] private UISprite BreakBar;
    [SerializeField] private HUDText DamageText;
    #endregion

    /// <summary>
    /// Set by Initialize; read by the handlers and by Update.
    /// </summary>
    private Actor m_actor;

    /// <summary>
    /// Read once by the health handler when health did not drop: it is shown as green text and then
    /// reset to zero.
    /// </summary>
    public int HealAmount;
    /// <summary>
    /// Caps the shown damage from below. With DamageAmount 50 and health going 100 to 80,
    /// Mathf.Min(-50, -20) gives -50. With DamageAmount 0 it gives the real -20.
    /// </summary>
    public int DamageAmount;
    public bool IsInitialized = false;


    #endregion

    #region public methods

    /// <summary>
    /// Initialize the status bar for the given actor
    /// </summary>
    public void Initialize(Actor actor)
    {
        m_actor = actor;

        DamageText.CharacterCenterPosition = actor.BaseStats.CenterPosition;

        HealAmount = 0;
        name = actor.name + "-Status Bar";

        UpperUI.target = actor.UpperUIAnchor;
        MidUI.target = actor.MidUIAnchor;
        LowerUI.target = actor.LowerUIAnchor;

        // The lower bar stays hidden until a health change on a non-boss enemy shows it.
        LowerUI.gameObject.SetActive(false);

        // Shows the localized perfect-block line and the extra-AP line together in white, skipped
        // when DamageText reports containing the key.
        actor.OnPerfectBlock = delegate()
        {
            string loc = "h_perfectblock";
            LocalizedString locstr = loc;
            Debug.Log("loc = " + locstr);
            LocalizedString auxstr = "h_extraAP";
            //if text is already being displayed, do not display it again
            if (!DamageText.Contains(loc))
            {
                DamageText.Add(locstr + "\n" + auxstr, Color.white, .35f, 1.0f);
            }
        };
        // Critical text appears only while the actor's BlockModifier is above zero.
        actor.OnCritical = delegate()
        {
            if (m_actor.BlockModifier > 0){
                string loc = "h_critical";
                LocalizedString locstr = loc;
                Debug.Log("loc = " + locstr);
                //if text is already being displayed, do not display it again
                if (!DamageText.Contains(loc))
                {
                    DamageText.Add(locstr, Color.yellow, .35f, 1.0f);
                }
            }
            
        };
        actor.OnHealthChanged = delegate(float beforeHealth, float currentHealth, float percentage, bool isDOT)
        {
            if (actor.IsEnemy)
            {
                if (!actor.BaseStats.isBoss)
                {
                    // Stopping first restarts the five-second timer on every hit. Unity cannot
                    // start a coroutine on an inactive object, hence the activeInHierarchy check.
                    StopCoroutine("ShowHealthBar");
                    if (gameObject.activeInHierarchy)
                    { StartCoroutine("ShowHealthBar"); }

                }
                else
                {
                    // Boss bar width is the health fraction of the frame width, floored. For
                    // example, 0.4 of 300 gives 120.
                    BattleManager.Instance.BossHealthBar.width =
                    Mathf.FloorToInt(percentage * BattleManager.Instance.BossHealthBarFrameBG.width);

                    BattleManager.Instance.BossHealthBackground.UpdateHPBackground();
                }


                // The per-actor bar is updated for every enemy, bosses included, after the boss
                // bar.
                HealthBar.width = Mathf.FloorToInt(percentage * HealthBarFrameBackground.width);
                HealthBarBackground.UpdateHPBackground();

            }
            else
            {
                // Allies with an input after Square also refresh their formation status HP in
                // BattleManager.
                if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
                { BattleManager.Instance.UpdateCharacterStatusHP(BattleManager.Instance.GetActorFormation(actor.BaseStats.CharacterType), actor, false); }
            }

            // Before the actor is initialized, the mid UI stays hidden and no numbers or heal text
            // are shown.
            if (!actor.isInitialized)
            {
                MidUI.gameObject.SetActive(false);
                return;
            } 
            MidUI.gameObject.SetActive(true);
            if (currentHealth < beforeHealth)
            {
                // Health dropped, so damage is negative. It is the larger magnitude of the real
                // loss and DamageAmount.
                float damage = Mathf.Min(DamageAmount * -1, currentHealth - beforeHealth);
                // Damage-over-time hits show no number and are not added to the damage total.
                if (!isDOT)
                {
                    // An Armored actor counts as armor-absorbing unless it is currently in Flinch
                    // (when it has no Break state) or currently in Break. Armor-absorbing hits
                    // always take the gray branch.
                    bool IsArmorAddedDamage = false;
                    if (m_actor.Traits.ContainsKey(TraitTypes.Armored))
                    {
                        if (!m_actor.States.ContainsKey(StateTypes.Break))
                        {
                            if (m_actor.CurrentState != m_actor.States[StateTypes.Flinch])
                            {
                                IsArmorAddedDamage = true;
                            }
                        }
                        else
                        {
                            if (m_actor.CurrentState != m_actor.States[StateTypes.Break])
                            {
                                IsArmorAddedDamage = true;
                            }
                        }
                    }
                    // A strong block modifier above 0.5, without armor, gives colored text. On
                    // enemies it is white and adds to the damage total. On allies it is red and
                    // resets the chain and auto-skill UI. Otherwise the text is gray, and enemies
                    // still add to the total.
                    if (actor.BlockModifier > .5f && !IsArmorAddedDamage)
                    {
                        if (actor.IsEnemy)
                        {
                            DamageText.Add(damage, Color.white, .25f, actor.LastDamageReceivedModifier);
                            BattleManager.Instance.AddDamage(
                                Mathf.FloorToInt(Mathf.Abs(damage)));
                        }
                        else
                        {
                            DamageText.Add(damage, Color.red, .25f, actor.LastDamageReceivedModifier);
                            BattleManager.Instance.ResetChain();
                            BattleManager.Instance.ResetAutoSkillUI(true);
                        }
                    }
                    else
                    {
                        if (actor.IsEnemy)
                        {
                            BattleManager.Instance.AddDamage(
                                Mathf.FloorToInt(Mathf.Abs(damage)));
                        }
                        DamageText.Add(damage, Color.gray, .25f, actor.LastDamageReceivedModifier);
                    }

                }
            }
            else if (HealAmount > 0)
            {
                DamageText.Add(HealAmount, Color.green, .25f, 1.0f);
                HealAmount = 0;
            }
        };

        actor.OnBreakPointChanged = delegate(float percentage)
        {
            // Scales against the health frame width, so break and health bars share one length.
            BreakBar.width = Mathf.FloorToInt(percentage * HealthBarFrameBackground.width);
            if (actor.BaseStats.isBoss && actor.IsEnemy)
            {
                BattleManager.Instance.BossBreakBar.width = 
                    Mathf.FloorToInt(percentage * BattleManager.Instance.BossHealthBarFrameBG.width);
            }
        };

        actor.OnTraitsChanged = delegate(TraitTypes type, bool show)
        {
            // The trait's localization key is "h_" plus the enum name. The duplicate check uses
            // the upper-cased enum name.
            LocalizedString locstr = "h_" + type;
            Debug.Log("loc = " + locstr);
            if (show)
            {
                if (!DamageText.Contains(type.ToString().ToUpper()))
                {
                    DamageText.Add(locstr, new Color32(165, 115, 200, 255), .35f, 1.0f);
                }
            }
        };

        // The AP and button sprites share one enabled flag. Their fills start empty and the full
        // indicator starts inactive.
        APForeground.enabled = actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square;
        APBackground.enabled = APForeground.enabled;
        ButtonForeground.enabled = APForeground.enabled;
        ButtonBackground.enabled = APForeground.enabled;
        APFullIndicator.enabled = APForeground.enabled;
        APUsableIndicator.enabled = APForeground.enabled;
        ButtonForeground.fillAmount = 0;
        APForeground.fillAmount = 0;
        APFullIndicator.gameObject.SetActive(false);

        // Any assigned input gets button sprites and an ATB handler, but only inputs after Square
        // update AP fill and troop buttons.
        if (actor.PlayerTroopInput != Actor.PlayerTroopInputs.None)
        {
            ReloadButtonSprites(actor);
            actor.OnATBChanged = delegate(float atb)
            {
                if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
                {
                    APForeground.fillAmount = atb;
                    // Action points fill in thirds. For example, 2 points give 0.667.
                    APUsableIndicator.fillAmount = actor.ActionPoint / 3f;
                    // Subtracting 2 from the input value gives the troop slot index. The same
                    // offset is used for SetTroopButtonVisibility and TroopCastBar.
                    BattleManager.Instance.UpdateTroopButtonState((int)actor.PlayerTroopInput - 2, atb, actor);
                }
            };
        }

        // The troop button is shown while this bar is off-screen. It is flagged as casting if the
        // actor is in Skill1Cast or Skill2Cast, and each state is looked up only if present.
        UpperUI.onChange = delegate(bool isVisible)
        {
            if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
            {
                bool CastState = false;
                foreach (StateTypes state in new StateTypes[2] { StateTypes.Skill1Cast, StateTypes.Skill2Cast })
                {
                    if (actor.States.ContainsKey(state))
                    {
                        if (actor.CurrentState == actor.States[state])
                        {
                            CastState = true;
                            break;
                        }
                    }
                }
                BattleManager.Instance.SetTroopButtonVisibility(!isVisible, (int)actor.PlayerTroopInput - 2, CastState);
            }
            // Every visibility change hides the cast bar, until the next OnCast re-shows it.
            CastBar.cachedGameObject.SetActive(false);
        };
        
        actor.OnCast = delegate(float castTime)
        {
            // A nonzero cast time while on-screen swaps the button and AP fill for the cast bar.
            // The fill is written even when not shown.
            if (castTime != 0 && UpperUI.isVisible)
            {
                CastBar.cachedGameObject.SetActive(true);
                ButtonForeground.cachedGameObject.SetActive(false);
				APForeground.cachedGameObject.SetActive(false);
            }
            CastBar.fillAmount = castTime;

            if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
            { BattleManager.Instance.TroopCastBar[(int)actor.PlayerTroopInput - 2].fillAmount = castTime; }
        };

        // Restores button and AP fill. For troop actors it also hides the shared cast bar, and if
        // off-screen it hides the local button again and shows the troop button.
        actor.OnCastReleased = delegate()
        {
            CastBar.cachedGameObject.SetActive(false);
            ButtonForeground.cachedGameObject.SetActive(true);
			APForeground.cachedGameObject.SetActive(true);

            if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
            {
                BattleManager.Instance.TroopCastBar[(int)actor.PlayerTroopInput - 2].cachedGameObject.SetActive(false);
                if (!UpperUI.isVisible) 
                {
                    ButtonForeground.cachedGameObject.SetActive(false);
				    APForeground.cachedGameObject.SetActive(false);
                    BattleManager.Instance.SetTroopButtonVisibility(true, (int)actor.PlayerTroopInput - 2, false);
                }
            }
        };

        IsInitialized = true;
    }

    /// <summary>
    /// Picks background and highlight sprites per input shape and, for inputs after Square, hides
    /// the troop button while passing the current cast flag. None does nothing.
    /// </summary>
    public void ReloadButtonSprites(Actor actor)
    {
        if (actor.PlayerTroopInput != Actor.PlayerTroopInputs.None)
        {
            switch (actor.PlayerTroopInput)
            {
                case Actor.PlayerTroopInputs.Triangle:
                    ButtonBackground.spriteName = "UI_buttontriangle";
                    ButtonForeground.spriteName = "UI_buttontrianglelight";
                    break;
                case Actor.PlayerTroopInputs.Circle:
                    ButtonBackground.spriteName = "UI_buttoncircle";
                    ButtonForeground.spriteName = "UI_buttoncirclelight";
                    break;
                case Actor.PlayerTroopInputs.Cross:
                    ButtonBackground.spriteName = "UI_buttoncross";
                    ButtonForeground.spriteName = "UI_buttoncrosslight";
                    break;
                case Actor.PlayerTroopInputs.Square:
                    ButtonBackground.spriteName = "UI_buttonbox";
                    ButtonForeground.spriteName = "UI_buttonboxlight";
                    break;
            }

            if (actor.PlayerTroopInput > Actor.PlayerTroopInputs.Square)
            {
                bool CastState = false;
                foreach (StateTypes state in new StateTypes[2] { StateTypes.Skill1Cast, StateTypes.Skill2Cast })
                {
                    if (actor.States.ContainsKey(state))
                    {
                        if (actor.CurrentState == actor.States[state])
                        {
                            CastState = true;
                            break;
                        }
                    }
                }
                BattleManager.Instance.SetTroopButtonVisibility(false, (int)actor.PlayerTroopInput - 2, CastState);
            }
        }
    }

    /// <summary>
    /// Waits five seconds of scaled time, then keeps waiting while the battle is paused before
    /// hiding.
    /// </summary>
    private IEnumerator ShowHealthBar()
    {
        if (LowerUI != null)
        {
            LowerUI.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(5);

        while (BattleManager.IsPaused)
            yield return null;

        HideHealthBar();
    }

    /// <summary>
    /// Null-checked because the coroutine and external callers may run it after LowerUI is gone.
    /// </summary>
    public void HideHealthBar()
    {
        if (LowerUI != null)
        {
            LowerUI.gameObject.SetActive(false);
        }
    }
    #endregion

    #region MonoBehaviour methods

    /// <summary>
    /// Stops the health-bar timer so it does not outlive this object.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    // Update is called once per frame
    private void Update()
    {
        // While paused, the full-AP indicator neither updates nor spins.
        if (BattleManager.IsPaused)
            return;

        if (APFullIndicator != null)
        {
            // The indicator shows only on the actor that GetFrontmostActor(true) returns. It
            // rotates one degree per frame, so its speed follows the frame rate.
            APFullIndicator.cachedGameObject.SetActive(m_actor == m_actor.GetFrontmostActor(true));
            if (APFullIndicator.cachedGameObject.activeInHierarchy)
            {
                APFullIndicator.transform.Rotate(new Vector3(0, 0, -1));
            }
        }
    }
    #endregion

    /// <summary>
    /// Treats text as a localization key and skips it if already displayed. If the lookup yields an
    /// empty string, the raw text prefixed with "&lt;m&gt;" is shown instead.
    /// </summary>
    public void ShowText(string text, Color color, float stayDuration = 1f)
    {
        if (!DamageText.Contains(text))
        {
            LocalizedString locstr = text;
            Debug.Log("loc = " + locstr);
            if (locstr == string.Empty)
            {
                locstr = "<m>" + text;
            }
            DamageText.Add(locstr, color, stayDuration, 1.0f);
       }
    }
}
