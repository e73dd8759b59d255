/*
 * Builds the map from the save when the scene starts, then turns each frame's keys into cursor
 * moves or popups. Start settles every node's stage, lock and clear state from GeneralDataManager,
 * picks the starting node and points the camera at it. Update reads keys only while m_isReadInput
 * is set, no level is loading, and no tutorial or popup is showing. OpenPopup clears the flag for
 * one frame; LoadStage clears it for good.
 */
using System.Collections;
using UnityEngine;

// The map scene: shows the unlocked stages, moves the cursor between nodes, opens the party selection
// (CONFIRM) and the pause menu (PAUSE).
public class WorldMapManager : MonoBehaviour
{
    public static WorldMapManager Instance;

    public MapNode[] Nodes;
    public MapNode CurrentNode;

    public Sprite[] NodeIconSpriteList; // by MapNodeIcon
    public Sprite[] RankSpriteBG;       // by StageGrade, [5] = town
    public Sprite[] RankSprite;         // by StageGrade

    public GameObject BlurLayer;
    public GameObject DimLayer;

    private bool m_isReadInput;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GeneralDataManager data = GeneralDataManager.Instance;
        for (int i = 0; i < Nodes.Length; i++)
        {
            MapNode node = Nodes[i];
            // Unlocked evolved IDs replace the node's stage in list order, so the last unlocked
            // entry in EvolvedIDList wins.
            foreach (StageID evolved in node.EvolvedIDList)
            {
                if (data.UnlockedStageID.Contains(evolved))
                    node.StageID = evolved;
            }
            node.IsLocked = !data.UnlockedStageID.Contains(node.StageID);
            node.IsCleared = data.ClearedStageID.Contains(node.StageID);
            node.gameObject.SetActive(!node.IsLocked);
            if (!node.IsLocked)
            {
                node.Setup();
                node.ShowInfo(false);
                // The first unlocked node becomes current, but a later node holding the save's
                // CurrentStageID takes over. If no node is unlocked and none was preset,
                // CurrentNode stays null and the ShowInfo call after the loops throws.
                if (CurrentNode == null || node.StageID == data.CurrentStageID)
                    CurrentNode = node;
            }
        }

        // Paths are unlocked in a second pass, after the first pass has settled every node's
        // StageID and IsLocked.
        for (int i = 0; i < Nodes.Length; i++)
        {
            if (!Nodes[i].IsLocked)
                Nodes[i].UnlockPath();
        }

        CurrentNode.ShowInfo(true);
        WorldMapCamera.Instance.SetCursor(CurrentNode.transform);
        WorldMapCamera.Instance.SetPosition(CurrentNode.transform.localPosition.x, CurrentNode.transform.localPosition.y);
        SetBlur(false);
        m_isReadInput = true;
    }

    void Update()
    {
        if (!m_isReadInput || LoadingManager.Instance.IsLoadingLevel || TutorialPopup.IsPlaying || IsPopupVisible())
            return;

        if (InputManager.GetKeyDown("CONFIRM"))
        {
            AudioController.Play("ui_decide");
            // The chosen stage is stored before the party popup opens one frame later.
            GeneralDataManager.Instance.CurrentStageID = CurrentNode.StageID;
            StartCoroutine(OpenPopup(() => PartySelectionPopup.Instance.Show()));
        }
        else if (InputManager.GetKeyDown("PAUSE"))
        {
            AudioController.Play("ui_decide");
            StartCoroutine(OpenPopup(() => SelectionMenuPopup.Instance.Show()));
        }
        else if (InputManager.GetKeyDown("UP") || InputManager.GetKeyDown("ANALOGUP"))
            MoveTo(CurrentNode.NorthDestination);
        else if (InputManager.GetKeyDown("RIGHT") || InputManager.GetKeyDown("ANALOGRIGHT"))
            MoveTo(CurrentNode.EastDestination);
        else if (InputManager.GetKeyDown("DOWN") || InputManager.GetKeyDown("ANALOGDOWN"))
            MoveTo(CurrentNode.SouthDestination);
        else if (InputManager.GetKeyDown("LEFT") || InputManager.GetKeyDown("ANALOGLEFT"))
            MoveTo(CurrentNode.WestDestination);
    }

    private bool IsPopupVisible()
    {
        return SelectionMenuPopup.Instance.IsVisible || PartySelectionPopup.Instance.IsVisible
            || EquipmentPopup.Instance.IsVisible || ExemplarPopup.Instance.IsVisible
            || CollectionPopup.Instance.IsVisible || SettingPopup.Instance.IsVisible;
    }

    // Opened on the next frame, so that the key that opens a popup is not read by it too.
    private IEnumerator OpenPopup(System.Action show)
    {
        // While the flag is down, Update ignores every key. Once the popup shows, IsPopupVisible
        // keeps the map from reading input until the popup closes.
        m_isReadInput = false;
        yield return null;
        show();
        m_isReadInput = true;
    }

    private void MoveTo(MapNode node)
    {
        // A missing or locked neighbour leaves the cursor where it is, and no sound plays.
        if (node == null || node.IsLocked)
            return;

        AudioController.Play("ui_cursor");
        CurrentNode.ShowInfo(false);
        CurrentNode = node;
        CurrentNode.ShowInfo(true);
        WorldMapCamera.Instance.SetCursor(CurrentNode.transform);
    }

    public void LoadStage(string sceneName)
    {
        // Input stays off for the rest of this scene, so no key can move the cursor or open a
        // popup while the next scene loads.
        m_isReadInput = false;
        LoadingManager.Instance.PreLoadLevel(sceneName);
    }

    // Blurs the map behind a popup; dim darkens it behind a confirmation.
    public void SetBlur(bool blur, bool dim = false)
    {
        BlurLayer.SetActive(blur);
        DimLayer.SetActive(dim);
    }
}
