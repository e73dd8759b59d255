using UnityEngine;

// The stage's ground: Run is on while the party marches (LayerItems then scroll by their LayerSpeed);
// HideableObject are the ground renderers BattleManager.SetGroundObjectAlpha fades.
public class GroundManager : MonoBehaviour
{
    public static GroundManager Instance;

    public Renderer[] HideableObject;
    public bool Run;

    void Awake()
    {
        Instance = this;
    }
}
