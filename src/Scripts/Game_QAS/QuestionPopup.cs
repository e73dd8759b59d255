/*
 * These are UI components for stage events: a prompt showing a message, a button sprite and an MP
 * cost; a self-loading banner that slides in, holds and fades; the question popup; and a slot item
 * showing damage, trait and super bonuses. QuestionPopup.Show resets the static flags, takes cards
 * from a pool, works out each card's destination and starts a typewriter on the question text.
 * When typing ends, OnFinishedDisplayingQuestion runs DecideAnimation, which starts one MoveCard
 * per card and then WaitToEnableInput. That waits for every MoveCard, sets InputReady and starts
 * the ten-second DestroyEvent countdown. PickCard or the countdown ends in Hide, which returns the
 * cards to the pool and heals or damages the allies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using DG.Tweening;

public class EventActivationPrompt : MonoBehaviour {
    public UILabel MessageLabel;
    public UISprite ActionButton;
    public UILabel MPCostLabel;

    public void SetMessage(string msg) {
        if (MessageLabel != null)
            MessageLabel.text = msg;
    }

    public void SetButton(string type) {
        ActionButton.spriteName = InputManager.ButtonSpriteNames[type];
    }

    public void SetCost(int mpCost) {
        // A cost equal to the current MP still counts as affordable. Otherwise the text is wrapped
        // in an NGUI colour tag: cost 30 with 20 MP gives "[AA2222]30 MP[-]".
        if (mpCost <= StageManager.StageProgress.PlayerMP)
            MPCostLabel.text = string.Format("{0} MP", mpCost);
        else
            MPCostLabel.text = string.Format("[AA2222]{0} MP[-]", mpCost);
    }
}

public class ChaosOrderNotificationPopup : MonoBehaviour {
    
    private static ChaosOrderNotificationPopup m_instance;
    
    /// <summary>
    /// This is a lazy singleton: the first access loads the prefab from Resources and instantiates
    /// it. If that object is later destroyed, Unity's overloaded == reports null, so the next
    /// access loads a new copy.
    /// </summary>
    public static ChaosOrderNotificationPopup Instance 
    {
        get
        {
            if (m_instance == null)
            {
                ChaosOrderNotificationPopup prefab = Resources.Load<ChaosOrderNotificationPopup>("ChaosOrderNotificationPopup");
                m_instance = Instantiate(prefab);
            }
            return m_instance;
        }
    }

    public UISprite BG;
    public UILabel Notification;

    public void Show(string notification, bool localizationFiltering=false)
    {
        // With filtering on, the text is used as a localization term. A term with no translation
        // converts to an empty string, so the raw text is shown behind a "<m>" prefix.
        if (localizationFiltering)
        {
            LocalizedString localized = notification;

            if (localized != string.Empty)
            {
                Notification.text = localized;
            }
            else
            {
                Notification.text = "<m>" + notification;
            }
        }
        else
        {
            Notification.text = notification;
        }

        // Both parts start 2000 units off opposite sides so they slide toward the centre. Alpha is
        // reset to 1 because a previous Show faded both to 0.
        BG.cachedTransform.localPosition = new Vector3(-2000, 0, 0);
        Notification.cachedTransform.localPosition = new Vector3(2000, 0, 0);
        BG.alpha = 1;
        Notification.alpha = 1;
        
        // The timeline runs a callback that plays a sound and starts 0.3 s slides, then a 3 s
        // interval, then 1 s fades. The slide tweens are started inside the callback rather than
        // appended, so the interval runs alongside them and the banner fully fades about 4 s after
        // Show.
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => { 
            AudioController.Play("menu_warning");
            BG.cachedTransform.DOLocalMoveX(0, 300 / 1000f, false).SetEase(Ease.InOutSine);
            Notification.cachedTransform.DOLocalMoveX(0, 300 / 1000f, false).SetEase(Ease.InOutSine);
        });
        seq.AppendInterval(3.0f);
        seq.AppendCallback(() => {
            DOTween.To(() => { return BG.alpha; }, x => { BG.alpha = x; }, 0, 1).SetEase(Ease.InOutSine);
            DOTween.To(() => { return Notification.alpha; }, x => { Notification.alpha = x; }, 0, 1).SetEase(Ease.InOutSine);
        });
        seq.Play();
    }

}

public class QuestionPopup : MonoBehaviour {
    /// <summary>
    /// Integer arithmetic gives MIN_X = -640 and MAX_X = 640. MIN_Y and MAX_Y are both 100, so both
    /// Y branches in GetCardPosition yield the same base height.
    /// </summary>
    const float MIN_X = -320 * 4 / 2;
    const float MAX_X = 320 * 4 / 2;
    const float MIN_Y = 100;
    const float MAX_Y = 100;
    /// <summary>
    /// This is the extra x step per card when cards of one alignment are stacked
    /// (SameCardsAlignment &lt;= -1). Y_DISTANCE is the matching y step.
    /// </summary>
    const float MINIMUM_DISTANCE = 34;

    const float Y_DISTANCE = 130;
    const float CARD_WIDTH = 220;

    /// <summary>
    /// Awake assigns Instance, and every static method goes through it, so only one popup can be
    /// live at a time.
    /// </summary>
    public static QuestionPopup Instance = null;
    public static bool InputReady = false;
    public static SolutionCard SolutionCardPrefab;

    /// <summary>
    /// This is static so it outlives the component. CreateCardPool compares it with the current
    /// language to drop a cached prefab of the wrong language.
    /// </summary>
    public static string lastLanguage;

    public UILabel QuestionMessage;
    public UISprite QuestionMessageBG;
    TypewriterEffect tw;
    public UISprite DecidePopup;
    public UISprite Flash;
    public DecideTimer TimerObject;

    List<SolutionCard> m_cardsPool;

    List<SolutionCard> cards;

    public bool ReinforcementCard=false;
    
    public static bool TimerOut = false;
    public static bool CardChosen = false;
    
    List<Vector3> destinationPos;
    
    /// <summary>
    /// This counts MoveCard coroutines still running. DecideAnimation sets it, each MoveCard
    /// decrements it, and WaitToEnableInput polls it.
    /// </summary>
    int unfinishedAnimCount = 0;

    static DG.Tweening.TweenCallback pc;

    /// <summary>
    /// Instance is assigned before CreateCardPool because that method parents the new cards to
    /// Instance.transform.
    /// </summary>
    void Awake() {
        Instance = this;
        Instance.m_cardsPool = new List<SolutionCard>();
        Instance.cards = new List<SolutionCard>();
        CreateCardPool();
        QuestionMessageBG.cachedGameObject.SetActive(false);
        
    }

    public void CreateCardPool()
    {
        // A language change clears the cached prefab so the right one is reloaded. English and
        // Indonesian share "Card"; every other language loads "Card_JP".
        if (LocalizationManager.CurrentLanguage != lastLanguage) {
            SolutionCardPrefab = null;
            lastLanguage = LocalizationManager.CurrentLanguage;
            Debug.Log("Restting solution cards!");
        }
        if (SolutionCardPrefab == null)
        {
            Debug.Log("Generating cards!");
            Debug.Log("Language: "+LocalizationManager.CurrentLanguage);
            if (LocalizationManager.CurrentLanguage == "English" || LocalizationManager.CurrentLanguage == "Indonesian")
            {
                Debug.Log("Game in English, load ENG card prefab");
                SolutionCardPrefab = Resources.Load<SolutionCard>("Prefabs/Events/Card");
            }
            else
            {
                Debug.Log("Game in Japanese, load JPN card prefab");
                SolutionCardPrefab = Resources.Load<SolutionCard>("Prefabs/Events/Card_JP");
            }
        }

        // Awake calls this on an empty list, so indices 0 to 2 are the three cards just added.
        // Each one is marked available and scaled to 1.25.
        for (int i = 0; i < 3; i++)
        {
            m_cardsPool.Add(Instantiate(SolutionCardPrefab));
            m_cardsPool[i].transform.SetParent(Instance.transform);
            m_cardsPool[i].transform.localScale = new Vector3(1.25f, 1.25f, 1);
            m_cardsPool[i].IsAvailable = true;
        }
    }

    /// <summary>
    /// The first available card is claimed by clearing IsAvailable. Hide sets it back, returning
    /// the card to the pool.
    /// </summary>
    public SolutionCard GetCardFromPool()
    {
        for (int i = 0; i < m_cardsPool.Count; i++)
        {
            if (m_cardsPool[i].IsAvailable)
            {
                m_cardsPool[i].IsAvailable = false;
                return m_cardsPool[i];
            }
        }
        // The event may ask for more cards than the pool holds (extra cards, one colour): pool one more.
        SolutionCard card = Instantiate(SolutionCardPrefab, transform);
        card.transform.localScale = new Vector3(1.25f, 1.25f, 1);
        m_cardsPool.Add(card);
        return card;
    }

    /// <summary>
    /// An alignment index of 0 is remapped to 4. The default x offset is 640 × (index - 1): index 1
    /// gives x = -640, 2 gives 0, 3 gives 640, and 4 gives 1280. With SameCardsAlignment &gt;= 0
    /// and several cards, they are spread evenly across 1280 units: three cards give x = -640, 0,
    /// 640. With SameCardsAlignment &lt;= -1, card n is shifted by 34 × (n - 1) in x and 130 × (n -
    /// 1) in y, so card 2 at index 2 lands at (34, 230).
    /// </summary>
    public static Vector3 GetCardPosition(AlignmentType cardAlignment, int cardNumber, int totalCardInSameAlignment = 1)
    {
        float x;
        float y;
        int AlignmentIndex = (int)cardAlignment;
        if (AlignmentIndex == 0) { AlignmentIndex = 4; }

        // Determine Y Position
        if (cardAlignment == AlignmentType.Offensive || cardAlignment == AlignmentType.Technique)
        {
            y = MIN_Y;
        }
        else
        {
            y = MAX_Y;
        }
        if (StageManager.StageProgress.SameCardsAlignment <= -1)
        {
            y += Y_DISTANCE * (cardNumber - 1);
        }

        // Determine X Position
        float fullWidth = MAX_X - MIN_X;
        float posOffset = fullWidth / 2 * (AlignmentIndex - 1);
        if (StageManager.StageProgress.SameCardsAlignment >= 0 && totalCardInSameAlignment > 1)
            posOffset = fullWidth / (totalCardInSameAlignment - 1) * (cardNumber - 1);
        if (StageManager.StageProgress.SameCardsAlignment <= -1)
        {
            x = MIN_X + posOffset + MINIMUM_DISTANCE * (cardNumber - 1);
        }
        else
        {
            x = MIN_X + posOffset;
        }
        return new Vector3(x, y, 0);
    }

    public static void Show(string questionCode, Dictionary<AlignmentType, List<UpgradeSet>> solutionSet)
    {
        Instance.Flash.alpha = 0;
        Instance.DecidePopup.cachedGameObject.SetActive(false);
        Instance.TimerObject.gameObject.SetActive(false);
        Instance.ReinforcementCard = false;
        QuestionData data;
        // An unknown question code gets fallback data: the "q_upgrade" term, or the key itself if
        // it has no translation, plus empty solutions for Offensive, Defensive and Technique.
        // Every key of solutionSet must exist in data.Solutions, because the dictionary indexer
        // below throws on a missing key.
        if (!QuestionDataManager.Data.TryGetValue(questionCode, out data)) {
            data = new QuestionData();
            LocalizedString str="q_upgrade";
            if (str == string.Empty) {
                data.QuestionMessage = "q_upgrade";
            } else {
                data.QuestionMessage = str;
            }
            data.Solutions = new Dictionary<AlignmentType, SolutionCardData>();
            data.Solutions.Add(AlignmentType.Offensive, new SolutionCardData(SolutionCardType.None, 0, 0, string.Empty, StageID.NONE, CharacterTypes.None, SideStoryCardType.None, 0, string.Empty));
            data.Solutions.Add(AlignmentType.Defensive, new SolutionCardData(SolutionCardType.None, 0, 0, string.Empty, StageID.NONE, CharacterTypes.None, SideStoryCardType.None, 0, string.Empty));
            data.Solutions.Add(AlignmentType.Technique, new SolutionCardData(SolutionCardType.None, 0, 0, string.Empty, StageID.NONE, CharacterTypes.None, SideStoryCardType.None, 0, string.Empty));
        }
        TimerOut = false;
        InputReady = false;
        CardChosen = false;
        Instance.gameObject.SetActive(true);
        Instance.cards.Clear();
        Instance.destinationPos = new List<Vector3>();
        // i numbers the cards within one alignment from 1 and counts only non-null sets. j is the
        // whole list count, nulls included, and it sets the spacing in GetCardPosition.
        foreach (KeyValuePair<AlignmentType, List<UpgradeSet>> kvp in solutionSet) {
            int i = 1;
            int j = kvp.Value.Count;
            foreach (UpgradeSet upgradeSet in kvp.Value) {
                SolutionCard card = Instance.GetCardFromPool();
                if (upgradeSet != null) {
                    card.SetupCard(upgradeSet.UpgradeDescription, UpgradeEventEncounter.GetButtonAssignment(kvp.Key), kvp.Key, i, data.Solutions[kvp.Key]);
                    card.SetCardAlpha(0);
                    // Cards start invisible at (1600, 100). cards and destinationPos are parallel
                    // lists, and DecideAnimation pairs them by index.
                    card.transform.localPosition = new Vector3(400 * 4, 100);
                    Instance.cards.Add(card);
                    Instance.destinationPos.Add(GetCardPosition(kvp.Key, i, j));
                    i++;
                }
            }
        }

        Instance.QuestionMessage.text = string.Empty;
        
        StageData stageData = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID];
        // The typewriter is added once. That first time, its onFinished callback is registered by
        // method name, so renaming OnFinishedDisplayingQuestion breaks it. Later calls only set
        // new text, rewind and re-enable it. A cleared, non-final stage always shows the generic
        // "q_upgrade" text instead of the question.
        if (Instance.tw == null) {
            Instance.tw = NGUITools.AddMissingComponent<TypewriterEffect>(Instance.QuestionMessage.gameObject);
            if (GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID) && !stageData.IsFinalStage) {
                LocalizedString str = "q_upgrade";
                if (str == string.Empty) {
                    Instance.tw.FullText = "q_upgrade";
                } else {
                    Instance.tw.FullText = str;
                }
            } else {
                LocalizedString str = data.QuestionMessage;
                if (str == string.Empty) {
                    Instance.tw.FullText = "<m> " + data.QuestionMessage;
                } else {
                    Instance.tw.FullText = str;
                }
            }
            Instance.tw.onFinished.Add(new EventDelegate(Instance, "OnFinishedDisplayingQuestion"));
            Instance.tw.charsPerSecond = 40;
        } else {
            if (GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID) && !stageData.IsFinalStage) {
                LocalizedString str="q_upgrade";
                if (str == string.Empty) {
                    Instance.tw.FullText = "q_upgrade";
                } else {
                    Instance.tw.FullText = str;
                }
            } else {
                LocalizedString str = data.QuestionMessage;
                if (str == string.Empty) {
                    Instance.tw.FullText = "<m> " + data.QuestionMessage;
                } else {
                    Instance.tw.FullText = str;
                }
            }
            Instance.tw.ResetToBeginning();
            Instance.tw.enabled = true;
        }
        
        
        Instance.QuestionMessageBG.cachedGameObject.SetActive(true);
        Instance.QuestionMessageBG.cachedTransform.localPosition = new Vector3(0, -720, 0);
        // The message background slides from y = -720 up to y = -440 in 0.25 s. Hide slides it
        // back to -720.
        Instance.QuestionMessageBG.cachedTransform.DOLocalMoveY(-240 * 2 + 40, 250 / 1000f, false).SetEase(Ease.InOutSine);
    }

    public void OnFinishedDisplayingQuestion() {
        // Unity cannot start a coroutine on an inactive GameObject, so the check skips the
        // animation if the popup was hidden while typing.
        if (gameObject.activeInHierarchy)
            StartCoroutine(DecideAnimation());
    }

    /// <summary>
    /// The pause check runs only before the animation starts. The popup then grows in width over 20
    /// steps and in height over 20 steps. A flicker follows where mod = i % 7 + 6 cycles 6 to 12,
    /// so the grey runs from 0.5 to 1 (i = 1 gives 7/12). It ends with an 11-step fade.
    /// </summary>
    System.Collections.IEnumerator DecideAnimation()
    {
        while (BattleManager.IsPaused)
            yield return null;
        Instance.DecidePopup.cachedGameObject.SetActive(true);
        Instance.DecidePopup.transform.localScale = new Vector3(0.05f, 0.05f);
        Instance.DecidePopup.alpha = 1;
        for (int i = 1; i <= 20; i++)
        {
            Instance.DecidePopup.transform.localScale = new Vector3(0.05f * i, 0.05f);
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 1; i <= 20; i++)
        {
            Instance.DecidePopup.transform.localScale = new Vector3(1f, 0.05f * i);
            yield return new WaitForSeconds(0.01f);
        }
        for (int i = 1; i <= 20; i++)
        {
            int mod = (i % 7) + 6;
            Instance.DecidePopup.color = new Color(mod / 12f, mod / 12f, mod / 12f);
            yield return new WaitForSeconds(0.02f);
        }
        for (int i = 10; i >= 0; i--)
        {
            Instance.DecidePopup.alpha = i / 10f;
            yield return new WaitForSeconds(0.01f);
        }
        Instance.TimerObject.SetValue(1.0f);
        Instance.TimerObject.gameObject.SetActive(true);
        Instance.TimerObject.transform.localPosition = new Vector3(975 * 2, 47 * 2, 0);
        Instance.TimerObject.transform.DOLocalMoveX (0, 500 / 1000f, false).SetEase(Ease.InOutSine);
        // The count is set before any MoveCard starts, so WaitToEnableInput cannot see zero early.
        unfinishedAnimCount = Instance.cards.Count;
        for (int i = 0; i < unfinishedAnimCount; i++)
        {
            Instance.cards[i].FadeInCard();
            StartCoroutine(MoveCard(Instance.cards[i], destinationPos[i]));
        }
        StartCoroutine(WaitToEnableInput());
        tw.enabled = false;
    }

    /// <summary>
    /// Input opens only after every card has landed. SameCardsAlignment is then reset to -1, so
    /// later layouts use the stacked mode unless something sets it again.
    /// </summary>
    System.Collections.IEnumerator WaitToEnableInput()
    {
        while (BattleManager.IsPaused)
            yield return null;
        while (unfinishedAnimCount > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }
        InputReady = true;
        StartCoroutine(DestroyEvent(10));
        StageManager.StageProgress.SameCardsAlignment = -1;
    }

    /// <summary>
    /// Each step waits one frame's deltaTime and subtracts it, so paused time is not counted. The
    /// timer bar goes from 1 to 0. If no card was chosen by the end, TimerOut is set, and Hide runs
    /// either way.
    /// </summary>
    System.Collections.IEnumerator DestroyEvent(float seconds)
    {
        float timer = seconds;
        while (timer > 0)
        {
            while (BattleManager.IsPaused)
                yield return null;
            float deltaTime = Time.deltaTime;
            yield return new WaitForSeconds(deltaTime);
            timer -= deltaTime;
            Instance.TimerObject.SetValue(timer / seconds);
        }
        if (!CardChosen)
        {
            TimerOut = true;
            InputReady = false;
        }
        Hide();
    }

    /// <summary>
    /// The delay is ((int)alignment + 3) % 4 × 0.1 s: enum value 1 waits 0 s, 2 waits 0.1 s, 3
    /// waits 0.2 s and 0 waits 0.3 s. Progress is the ease-out quad (d² - (d - e)²) / d² with d =
    /// 0.4: at e = 0.2 it gives 0.12 / 0.16 = 0.75.
    /// </summary>
    System.Collections.IEnumerator MoveCard(SolutionCard card, Vector3 destination) //Easing Out Quad
    {
        while (BattleManager.IsPaused)
            yield return null;
        int delayModifier = ((int)card.CardAlignment + 3) % 4;
        yield return new WaitForSeconds(delayModifier * 0.1f);
        Vector3 oldPos = card.gameObject.transform.localPosition;
        float duration = 400 / 1000f;
        float startTime = Time.time;
        do
        {
            yield return new WaitForSeconds(1 / 60f);
            card.gameObject.transform.localPosition = Vector3.Lerp(oldPos, destination, (Mathf.Pow(duration, 2f) - Mathf.Pow(duration - (Time.time - startTime), 2f)) / Mathf.Pow(duration, 2f));
        } while (Time.time - startTime <= duration);
        unfinishedAnimCount--;
    }

    /// <summary>
    /// Over 21 steps, alpha = (100 - i²) / 180 rises from 0 to a peak of about 0.556 at i = 0 and
    /// falls back to 0. Each step takes seconds / 20, which is 0.01 s for the 0.2 s flash.
    /// </summary>
    System.Collections.IEnumerator PlayFlash(float seconds)
    {
        while (BattleManager.IsPaused)
            yield return null;
        Instance.Flash.alpha = 50;
        for (int i = 10; i >= -10; i--)
        {
            Instance.Flash.alpha = (100f - (i * i)) / (100 * 1.8f);
            yield return new WaitForSeconds(seconds / 20);
        }
    }

    /// <summary>
    /// The card whose AssignedButton matches is picked, and all others fade out. If no card
    /// matches, CardChosen stays false and TimerOut keeps its value from Show (false), so Hide
    /// takes the healing branch after 2 s.
    /// </summary>
    public static void PickCard(string button) {
        Instance.StartCoroutine(Instance.PlayFlash(0.2f));
        for (int i = 0; i < Instance.cards.Count; i++)
        {
            if (Instance.cards[i].AssignedButton != button)
            {
                Instance.cards[i].FadeOutCard();
            }
            else
            {
                Instance.cards[i].PickCard();
                TimerOut = false;
                InputReady = false;
                CardChosen = true;
            }
        }
        Instance.StartCoroutine(Instance.HideAfterSeconds(2));
    }

    System.Collections.IEnumerator HideAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        while (BattleManager.IsPaused)
            yield return null;
        Hide();
    }

    

    /// <summary>
    /// StopAllCoroutines halts the countdown, any card moves and HideAfterSeconds, so whichever
    /// path reaches Hide first ends the others. After a 0.25 s slide, the callback reads cards[0],
    /// which throws on an empty list, so at least one card must have been dealt. It then returns
    /// every card to the pool.
    /// </summary>
    public static void Hide() {
        Instance.StopAllCoroutines();
        Sequence seq = DOTween.Sequence();
        seq.Append(Instance.QuestionMessageBG.cachedTransform.DOLocalMoveY(-720, 250 / 1000f, false).SetEase(Ease.InOutSine));
        seq.AppendCallback(() => {
            Instance.gameObject.SetActive(false);
            if (Instance.cards[0].AffectedCharacter != CharacterTypes.None)
                StageManager.Instance.AffectedCharacter = Instance.cards[0].AffectedCharacter;
            for (int i = Instance.cards.Count - 1; i >= 0; i--)
            {
                Instance.cards[i].IsAvailable = true;
                Instance.cards[i] = null;
                Instance.cards.RemoveAt(i);
            }
            Instance.cards.Clear();
            StageManager.DestroyCurrentEvent();
            // On stage NPS0050 with ReinforcementCard set, the allies are hit exactly as on a
            // timeout, even when a card was picked. Otherwise, a non-timeout restores every ally's
            // HP, and a timeout calls SetCurrentHP(0.5f) with a Dark damage effect.
            if (GeneralDataManager.Instance.CurrentStageID == StageID.NPS0050 && Instance.ReinforcementCard)
            {
                for (int i = 0; i < BattleManager.Instance.Allies.Count; i++)
                {
                    BattleManager.Instance.Allies[i].SetCurrentHP(0.5f);
                    BattleManager.Instance.DamageEffect(BattleManager.Instance.Allies[i], AttackType.Dark);
                    AudioController.Play("hit_" + AttackType.Dark.ToString().ToLower());
                }
            }
            else if (!TimerOut)
            {
                for (int i = 0; i < BattleManager.Instance.Allies.Count; i++)
                {
                    BattleManager.Instance.Allies[i].RestoreHP();
                    BattleManager.Instance.HealEffect(BattleManager.Instance.Allies[i]);
                    AudioController.Play("heal01");
                }
            }
            else if (TimerOut)
            {
                for (int i = 0; i < BattleManager.Instance.Allies.Count; i++)
                {
                    BattleManager.Instance.Allies[i].SetCurrentHP(0.5f);
                    BattleManager.Instance.DamageEffect(BattleManager.Instance.Allies[i], AttackType.Dark);
                    AudioController.Play("hit_" + AttackType.Dark.ToString().ToLower());
                }
            }
        });
        seq.Play();
    }
}

public class SlotItem : MonoBehaviour {
    public UILabel BonusDamageLabel;
    public UISprite BonusTraitsSprite;
    public ParticleSystem SuperEffect;

    /// <summary>
    /// A modifier of 1.0 or less hides the label. 1.5 shows "x 1.5".
    /// </summary>
    public float BonusDamageModifier = 1.0f;
    public TraitTypes BonusTraits = TraitTypes.None;
    public int BonusTraitsDuration = 0;

    public bool BuffSuper = false;
    public bool DefaultSuper = false;

    public bool IsSuper
    {
        get { return DefaultSuper || BuffSuper; }
    }

    /// <summary>
    /// This writes only BuffSuper, so a DefaultSuper set through SetSuper(value, true) is kept.
    /// </summary>
    public void SetValue(float bonusDamageModifier, TraitTypes bonusTraits, int duration, bool buffSuper) {
        SetModifier(bonusDamageModifier);
        SetTraits(bonusTraits, duration);
        SetSuper(buffSuper);        
    }    

    public void SetModifier(float bonusDamageModifier) {
        BonusDamageModifier = bonusDamageModifier;
        if (bonusDamageModifier <= 1.0f) {
            BonusDamageLabel.cachedGameObject.SetActive(false);
        } else {
            BonusDamageLabel.cachedGameObject.SetActive(true);            
            BonusDamageLabel.text = string.Format("x {0}", bonusDamageModifier);
        }
    }
    public void SetTraits(TraitTypes bonusTraits, int duration) {
        BonusTraits = bonusTraits;
        BonusTraitsDuration = duration;
        if (bonusTraits == TraitTypes.None) {
            BonusTraitsSprite.cachedGameObject.SetActive(false);            
        } else {
            BonusTraitsSprite.cachedGameObject.SetActive(true);            
            // The sprite name is "UI_combobuff_" plus the lower-cased enum name of the trait.
            BonusTraitsSprite.spriteName = "UI_combobuff_" + bonusTraits.ToString().ToLower();
        }
    }


    /// <summary>
    /// The second argument picks which of the two flags is written. The effect object stays active
    /// while either flag is true, which is what IsSuper returns.
    /// </summary>
    public void SetSuper(bool value, bool defaulSuper=false) {
        if (defaulSuper)
            DefaultSuper = value;
        else
            BuffSuper = value;
        SuperEffect.gameObject.SetActive(IsSuper);        
    }

    /// <summary>
    /// Pause keeps the particles as they are rather than clearing them, so a later Play resumes
    /// from that state.
    /// </summary>
    public void SetVFX(bool enable) {
        if (enable)
            SuperEffect.Play();
        else
            SuperEffect.Pause();
    }
}
