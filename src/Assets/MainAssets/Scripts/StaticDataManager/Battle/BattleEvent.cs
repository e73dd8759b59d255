/*
 * Runs one scripted battle event at most once. ExecuteEvent records its command in
 * BattleManager.EndCommand, then branches on the command. In every branch a non-empty SceneID
 * takes priority: StageManager is switched to its event state and a dialogue scene plays instead
 * of the command's own action. The scene is ClearedSceneID when ClearedStageScene is set and the
 * current stage ID is already in the cleared list, otherwise SceneID. With no SceneID, each
 * command calls its own BattleManager or StageManager routine, and commands without a branch of
 * their own return to the battle state.
 */
using UnityEngine;

[System.Serializable]
public class BattleEvent
{
    [EnumOrder(typeof(BattleEventTrigger))]
    public BattleEventTrigger EventTrigger;
    [EnumOrder(typeof(BattleCommand))]
    public BattleCommand Command;
    /// <summary>
    /// Dialogue scene that runs in place of the command's action whenever it is non-empty.
    /// </summary>
    public string SceneID;
    public bool ClearedStageScene;
    /// <summary>
    /// Alternative scene, used only when ClearedStageScene is true and the stage is already
    /// cleared. It is ignored whenever SceneID is empty.
    /// </summary>
    public string ClearedSceneID;

    /// <summary>
    /// Guard flag: once true, ExecuteEvent returns at once, so the same instance never runs twice
    /// until something sets this back to false.
    /// </summary>
    public bool isExecuted;

    public BattleEvent()
    {
        
    }

    public void ExecuteEvent()
    {
        if (isExecuted) return;

        isExecuted = true;
        // Set before any branch, so the command is recorded even when a dialogue plays in place of
        // its action.
        BattleManager.EndCommand = Command;
        if (Command == BattleCommand.ProceedToEndBattle)
        {
            // Only SceneID is tested, in every branch. With SceneID empty, no dialogue plays even
            // if ClearedSceneID is set, and the direct action runs instead.
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                // Example: ClearedStageScene true and the current StageID already in
                // ClearedStageID picks ClearedSceneID. With ClearedStageScene false, SceneID plays
                // even on a cleared stage.
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                // Initiate chooses the scene and Play starts it; every branch calls them in this
                // order.
                DialoguePopup.Play();
            }
            else
            {
                // ProceedToEndBattle is called directly, unlike EndBattle below, which runs as a
                // coroutine.
                BattleManager.Instance.ProceedToEndBattle();
            }
        }
        else if (Command == BattleCommand.EndBattle)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                // EndBattle is an iterator, so it has to go through StartCoroutine. Calling it
                // directly would only create the enumerator without running its body.
                BattleManager.Instance.StartCoroutine(BattleManager.Instance.EndBattle(true));
            }
        }
        else if (Command == BattleCommand.StartStage)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                // StartStage receives false here; IntroBattleScene below calls it with true.
                BattleManager.Instance.StartStage(false);
            }
        }
        else if (Command == BattleCommand.IntroBattleScene)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                BattleManager.Instance.StartStage(true);
            }
        }
        else if (Command == BattleCommand.EndStage)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                // All three EndStage commands pass 3 as the middle argument.
                // EndStageWithoutVictoryPose changes only the third argument, and
                // EndStageWithoutBoss changes only the first.
                BattleManager.Instance.EndStage(true, 3, true);
            }
        }
        else if (Command == BattleCommand.EndStageWithoutVictoryPose)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                BattleManager.Instance.EndStage(true, 3, false);
            }
        }
        else if (Command == BattleCommand.EndStageWithoutBoss)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                BattleManager.Instance.EndStage(false, 3, true);
            }
        }
        else if (Command == BattleCommand.GameOver)
        {
            // GameOver has no else branch, so without a SceneID it only records EndCommand.
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
        }
        else if (Command == BattleCommand.KillBoss)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                BattleManager.Instance.KillTheBoss();
            }
        }
        else if (Command == BattleCommand.SoulDevour)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                BattleManager.Instance.SoulDevour();
            }
        }
        else if (Command == BattleCommand.BossRetreat)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                // Started by name, so Unity looks up a coroutine method called BossRetreat on
                // BattleManager at run time. Renaming that method fails only when this event runs.
                BattleManager.Instance.StartCoroutine("BossRetreat");
            }
        }
        else if (Command == BattleCommand.Tutorial)
        {
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                // Puts the stage back into battle state first, then shows the stage's tutorial
                // popup if a TutorialID is set.
                StageManager.SetToBattleState();

                if (!string.IsNullOrEmpty(StageManager.TutorialID))
                {
                    // UnlockedTutorial makes the popup one-time: the ID is added right after the
                    // popup is initialized, so a later event with the same TutorialID skips it.
                    if (!GeneralDataManager.Instance.UnlockedTutorial.Contains(StageManager.TutorialID))
                    {
                        TutorialPopup.Instance.Initialize(StageManager.TutorialID);
                        GeneralDataManager.Instance.UnlockedTutorial.Add(StageManager.TutorialID);
                    }
                }
            }
        }
        else
        {
            // Catch-all for any command without its own branch: the same scene logic, otherwise a
            // plain return to battle state.
            if (!string.IsNullOrEmpty(SceneID))
            {
                StageManager.SetToEventState();
                if (ClearedStageScene && GeneralDataManager.Instance.ClearedStageID.Contains(StageManager.Instance.StageID))
                {
                    DialoguePopup.Initiate(ClearedSceneID);
                }
                else
                {
                    DialoguePopup.Initiate(SceneID);
                }
                DialoguePopup.Play();
            }
            else
            {
                StageManager.SetToBattleState();
            }
        }
    }
}
