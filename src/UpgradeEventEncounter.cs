/*
 * Runs a question whose answers are upgrade cards grouped by alignment. SpawnEvent draws upgrade
 * sets from StageManager's stacks into solutionUpgrades and hands them to QuestionPopup.
 * UpdateDistance ignores distance; while the question is unanswered and the popup accepts input,
 * it calls ReadInput. ReadInput applies every effect of the chosen alignment's sets and activates
 * the event. DestroyEvent then passes the offered sets and the chosen alignment back to
 * StageManager and queues the next encounter. SpawnEvent must run before ReadInput or
 * DestroyEvent, because solutionUpgrades is only created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeEventEncounter : EventEncounter
{
    private static GameObject _levelUpEventPrefab;
    
    private EventActivationPrompt _promptObject;

    private bool _eventDestroyed;

    private string questionCode;
    /// <summary>
    /// Has one key per alignment offered. In same-alignment mode it has a single key holding every
    /// card.
    /// </summary>
    private Dictionary<AlignmentType, List<UpgradeSet>> solutionUpgrades;

    /// <summary>
    /// Recorded on a pick and read by DestroyEvent; it stays Neutral unless a pick sets it.
    /// </summary>
    private AlignmentType m_selectedAlignment;
    
    public UpgradeEventEncounter(float eventDistance, string questionID)
    {
        EventDistance = eventDistance;
        
        eventSpawned = false;
        activated    = false;
        _eventDestroyed = false;
        questionCode = questionID;
        m_selectedAlignment = AlignmentType.Neutral;
    }

    /// <summary>
    /// Matches the buttons ReadInput uses: Offensive gets ACTION_4, Defensive ACTION_3, Technique
    /// ACTION_2, and Neutral or any other value ACTION_1.
    /// </summary>
    public static string GetButtonAssignment(AlignmentType cardAlignment)
    {
        string button = "ACTION_1";
        switch (cardAlignment)
        {
            case AlignmentType.Offensive:
                button = "ACTION_4";
                break;
            case AlignmentType.Defensive:
                button = "ACTION_3";
                break;
            case AlignmentType.Technique:
                button = "ACTION_2";
                break;
            case AlignmentType.Neutral:
                button = "ACTION_1";
                break;
        }
        return button;
    }

    public override void UpdateDistance(float distanceTraveled)
    {
        base.UpdateDistance(distanceTraveled);

        // Distance is ignored. Input waits until QuestionPopup reports it is ready and stops after
        // activation.
        if (!activated && QuestionPopup.InputReady)
        {
            ReadInput();
        }
    }
    
    public void ReadInput()
    {
        // Releasing a key clears its just-pressed flag, which re-arms the ACTION_3 and ACTION_2
        // guards below for the next press.
        if (InputManager.GetKeyUp(InputAction.PAUSE))
        {
            InputAction.PAUSE_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.CONFIRM))
        {
            InputAction.CONFIRM_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.CANCEL))
        {
            InputAction.CANCEL_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.ACTION_4))
        {
            InputAction.ACTION_4_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.ACTION_3))
        {
            InputAction.ACTION_3_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.ACTION_2))
        {
            InputAction.ACTION_2_JUSTPRESSED = false;
        }

        if (InputManager.GetKeyUp(InputAction.ACTION_1))
        {
            InputAction.ACTION_1_JUSTPRESSED = false;
        }

        // Only one button is handled per call, checked in the order ACTION_4, ACTION_3, ACTION_1,
        // ACTION_2. A button whose alignment is not a key of solutionUpgrades does nothing, so in
        // same-alignment mode only the matching button answers.
        List<UpgradeSet> temp;
            
        if (InputManager.GetKeyDown(InputAction.ACTION_4))
        {
            if (solutionUpgrades.TryGetValue(AlignmentType.Offensive, out temp))
            {
                // Every effect of every set in the alignment is activated. Any Reinforce effect
                // also marks the popup's reinforcement card.
                foreach (var x in solutionUpgrades[AlignmentType.Offensive])
                {
                    foreach (var effect in x.SetEffects)
                    {
                        effect.ActivateEffect();
                        if (effect.UpgradeEffectType == UpgradesType.Reinforce)
                        {
                            QuestionPopup.Instance.ReinforcementCard = true;
                        }
                    }
                }
                // The popup learns of the pick before ActivateEvent sets activated, which stops
                // further input. The alignment is recorded afterward for DestroyEvent.
                QuestionPopup.PickCard(InputAction.ACTION_4);
                ActivateEvent();
                m_selectedAlignment = AlignmentType.Offensive;
            }
        }
        else if (InputManager.GetKeyDown(InputAction.ACTION_3))
        {
            // Handled once per press: the flag is set even when the alignment has no cards, and it
            // is cleared only when the key is released.
            if (InputAction.ACTION_3_JUSTPRESSED == false)
            {
                if (solutionUpgrades.TryGetValue(AlignmentType.Defensive, out temp))
                {
                    foreach (var x in solutionUpgrades[AlignmentType.Defensive])
                    {
                        foreach (var effect in x.SetEffects)
                        {
                            effect.ActivateEffect();
                            if (effect.UpgradeEffectType == UpgradesType.Reinforce)
                            {
                                QuestionPopup.Instance.ReinforcementCard = true;
                            }
                        }
                    }
                    QuestionPopup.PickCard(InputAction.ACTION_3);
                    ActivateEvent();
                    m_selectedAlignment = AlignmentType.Defensive;
                }

                InputAction.ACTION_3_JUSTPRESSED = true;
            }
        }
        else if (InputManager.GetKeyDown(InputAction.ACTION_1))
        {
            if (solutionUpgrades.TryGetValue(AlignmentType.Neutral, out temp))
            {
                foreach (var x in solutionUpgrades[AlignmentType.Neutral])
                {
                    foreach (var effect in x.SetEffects)
                    {
                        effect.ActivateEffect();
                        if (effect.UpgradeEffectType == UpgradesType.Reinforce)
                        {
                            QuestionPopup.Instance.ReinforcementCard = true;
                        }
                    }
                }
                QuestionPopup.PickCard(InputAction.ACTION_1);
                ActivateEvent();
            }
        }
        else if (InputManager.GetKeyDown(InputAction.ACTION_2))
        {
            if (InputAction.ACTION_2_JUSTPRESSED == false)
            {
                if (solutionUpgrades.TryGetValue(AlignmentType.Technique, out temp))
                {
                    foreach (var x in solutionUpgrades[AlignmentType.Technique])
                    {
                        foreach (var effect in x.SetEffects)
                        {
                            effect.ActivateEffect();
                            if (effect.UpgradeEffectType == UpgradesType.Reinforce)
                            {
                                QuestionPopup.Instance.ReinforcementCard = true;
                            }
                        }
                    }
                    QuestionPopup.PickCard(InputAction.ACTION_2);
                    ActivateEvent();
                    m_selectedAlignment = AlignmentType.Technique;
                }

                InputAction.ACTION_2_JUSTPRESSED = true;
            }
        }
    }

    public override void SpawnEvent()
    {
        solutionUpgrades = new Dictionary<AlignmentType, List<UpgradeSet>>();
        var upgradeCardsO = new List<UpgradeSet>();
        var upgradeCardsD = new List<UpgradeSet>();
        var upgradeCardsT = new List<UpgradeSet>();
        var upgradeCardsN = new List<UpgradeSet>();

        // Yields 1, 2 or 3, since the int overload excludes 4. The same value is shared by every
        // main card drawn in this spawn; extra cards pass 0.
        int reoccurance = Random.Range(1, 4);     
        
        // A SameCardsAlignment of -1 or less means mixed mode: one card each for Offensive,
        // Defensive and Technique, with no Neutral entry.
        if (StageManager.StageProgress.SameCardsAlignment <= -1)
        {
            upgradeCardsO.Add(StageManager.GetUpgradeSetFromStack(AlignmentType.Offensive, reoccurance));
            upgradeCardsD.Add(StageManager.GetUpgradeSetFromStack(AlignmentType.Defensive, reoccurance));
            upgradeCardsT.Add(StageManager.GetUpgradeSetFromStack(AlignmentType.Technique, reoccurance));
            solutionUpgrades.Add(AlignmentType.Offensive, upgradeCardsO);
            solutionUpgrades.Add(AlignmentType.Defensive, upgradeCardsD);
            solutionUpgrades.Add(AlignmentType.Technique, upgradeCardsT);
            for (int i = 0; i < StageManager.StageProgress.ExtraCards; i++)
            {
                // Each extra card goes to a random stack from 1 to 3, cast to AlignmentType. The
                // dictionary indexer throws unless that alignment was added as a key above.
                int extraCardStack = Random.Range(1, 4);
                solutionUpgrades[(AlignmentType)extraCardStack].Add(StageManager.GetUpgradeSetFromStack((AlignmentType)extraCardStack, 0));
            }
        }
        else
        {
            // Otherwise SameCardsAlignment holds an AlignmentType value. One card is drawn from
            // each of stacks 0 to 3, plus the extra cards, and all of them are relabelled to that
            // alignment and stored under its single key.
            AlignmentType selectedAlignment = (AlignmentType)StageManager.StageProgress.SameCardsAlignment;
            for (int i = 0; i < 4; i++)
            {
                upgradeCardsN.Add(StageManager.GetUpgradeSetFromStack((AlignmentType)i, reoccurance));
                upgradeCardsN[i].UpgradeAlignment = selectedAlignment;
            }

            for (int i = 0; i < StageManager.StageProgress.ExtraCards; i++)
            {
                int extraCardStack = Random.Range(1, 4);
                upgradeCardsN.Add(StageManager.GetUpgradeSetFromStack((AlignmentType)extraCardStack, 0));
                // The four base cards take indices 0 to 3, so extra card i lands at 4 + i; with 2
                // extras they sit at 4 and 5.
                upgradeCardsN[4+i].UpgradeAlignment = selectedAlignment;
            }
            solutionUpgrades.Add(selectedAlignment, upgradeCardsN);
        }
        
        QuestionPopup.Show(questionCode, solutionUpgrades);
        eventSpawned = true;
    }

    public override void ActivateEvent()
    {
        // Set first, so UpdateDistance stops calling ReadInput.
        activated = true;
        
        AudioController.Play("levelup");

        base.ActivateEvent();
    }
    
    public override void DestroyEvent()
    {
        _eventDestroyed = true;
        
        // Hands over every offered set, not only the chosen ones, together with the recorded
        // alignment.
        StageManager.AddEffectPool(solutionUpgrades, m_selectedAlignment);
        GeneralDataManager.Instance.UpdateCardPickedCount(m_selectedAlignment);
        StageManager.Instance.AddEncounterToQueue();
    }
}
