using UnityEngine;

// Depth and scrolling of an object on the battlefield: ItemOrder is the sorting order of its renderers
// (BaseActor sets it from z, nearer is drawn later; a child with its own LayerItem, as the shadow, keeps its own);
// while the ground runs the object moves back at LayerSpeed.
public class LayerItem : MonoBehaviour
{
    private int m_itemOrder;

    public float LayerSpeed;

    public int ItemOrder
    {
        get { return m_itemOrder; }
        set
        {
            m_itemOrder = value;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                // Only renderers whose nearest LayerItem is this one are set, so nested LayerItems
                // keep their own order. Inactive children are not returned and keep their old
                // order.
                if (renderers[i].GetComponentInParent<LayerItem>() == this)
                {
                    renderers[i].sortingOrder = value;
                }
            }
        }
    }

    void Update()
    {
        // Moves left at LayerSpeed units per second, only while the ground runs and the battle is
        // not paused.
        if (LayerSpeed != 0f && !BattleManager.IsPaused && GroundManager.Instance != null && GroundManager.Instance.Run)
        {
            transform.localPosition -= new Vector3(LayerSpeed * Time.deltaTime, 0f, 0f);
        }
    }
}
