/*
 * Base class for encounters driven by distance. Subclasses override the spawn, activate, destroy,
 * distance and per-frame hooks, and the shared ActivateEvent tells StageManager to refresh its
 * events. The protected position properties give the range a subclass picks a prompt position
 * from. That range is a band of a 1280 by 512 area chosen by the activation button.
 */
using UnityEngine;

public class EventEncounter
{
    protected bool activated;
    
    public int MPCost;
    public float EventDistance;
    protected bool eventSpawned;
    protected string eventActivationButton;

    /// <summary>
    /// One third of the 1280 width is 426.7. ACTION_2 gives the right band, X from 426.7 to 640.
    /// ACTION_4 gives the left band, -640 to -426.7. Any other button gives the middle third,
    /// -213.3 to 213.3.
    /// </summary>
    protected float minEventXPosition
    {
        get
        {
            if (eventActivationButton == InputAction.ACTION_2)
            {
                return minXPosition + (2.5f * ((maxXPosition - minXPosition) / 3));
            }
            else if (eventActivationButton == InputAction.ACTION_4)
            {
                return minXPosition;
            }
            else
            {
                return minXPosition + (maxXPosition - minXPosition) / 3;
            }
        }
    }

    protected float maxEventXPosition
    {
        get
        {
            if (eventActivationButton == InputAction.ACTION_2)
            {
                return maxXPosition;
            }
            else if (eventActivationButton == InputAction.ACTION_4)
            {
                return maxXPosition - (2.5f * ((maxXPosition - minXPosition) / 3));
            }
            else
            {
                return maxXPosition - (maxXPosition - minXPosition) / 3;
            }
        }
    }

    /// <summary>
    /// Y is split the same way over a 512 height. ACTION_1 gives 170.7 to 256, ACTION_3 gives -256
    /// to -170.7, and other buttons give -85.3 to 85.3. X and Y are chosen independently, so an
    /// ACTION_2 prompt lands at the right edge, mid-height.
    /// </summary>
    protected float minEventYPosition
    {
        get
        {
            if (eventActivationButton == InputAction.ACTION_1)
            {
                return minYPosition + (2.5f * ((maxYPosition - minYPosition) / 3));
            }
            else if (eventActivationButton == InputAction.ACTION_3)
            {
                return minYPosition;
            }
            else
            {
                return minYPosition + (maxYPosition - minYPosition) / 3;
            }
        }
    }

    protected float maxEventYPosition
    {
        get
        {
            if (eventActivationButton == InputAction.ACTION_1)
            {
                return maxYPosition;
            }
            else if (eventActivationButton == InputAction.ACTION_3)
            {
                return maxYPosition - (2.5f * ((maxYPosition - minYPosition) / 3));
            }
            else
            {
                return maxYPosition - (maxYPosition - minYPosition) / 3;
            }
        }
    }

    private float minXPosition = -640, maxXPosition = 640;
    private float minYPosition = -256, maxYPosition = 256;
    
    public virtual void SpawnEvent() { }
    /// <summary>
    /// Subclasses call this after their own activation work, so StageManager refreshes with the
    /// updated state.
    /// </summary>
    public virtual void ActivateEvent()
    {
        StageManager.UpdateEvents();
    }
    public virtual void DestroyEvent() { }
    public virtual void UpdateDistance(float distanceTraveled) { }
    public virtual void UpdateEvent() {}
}
