/*
 * Holds private upgrade stacks for each alignment, plus question and alignment label strings.
 * Initialize and ShowQuestion have empty bodies, so calling them changes no state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class EventPopupManager : MonoBehaviour
{

    private Stack<string> offensiveUpgradeStack;
    private Stack<string> defensiveUpgradeStack;
    private Stack<string> techniqueUpgradeStack;
    private Stack<string> uniqueNeutralUpgradeStack;

    private string questionMessage;
    private string offensiveString;
    private string defensiveString;
    private string techniqueString;
    private string neutralString;

    public void Initialize()
    {
    }

    public void ShowQuestion(string questionID)
    {
    }

}
