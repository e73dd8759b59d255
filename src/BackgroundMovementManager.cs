/*
 * Keeps a scene-wide running distance. Each unpaused frame adds Speed times the frame time, so the
 * default 200 advances 200 units per second.
 */
using UnityEngine;

public class BackgroundMovementManager : MonoBehaviour
{
    public static BackgroundMovementManager Instance;
    
    public float DistanceTraveled;
    public float Speed = 200f;

    private void Awake()
    {
        Instance = this;
        DistanceTraveled = 0;
    }

    private void Update()
    {
        if(BattleManager.IsPaused)
        {
            return;
        }
        if (Speed != 0)
        {
            DistanceTraveled += Speed * Time.deltaTime;
        }
    }
}
