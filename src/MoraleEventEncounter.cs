/*
 * Offers a morale refill in exchange for mana as the stage scrolls past a point. UpdateDistance
 * shows a prompt from 400 units before the point while the stage is running, reads the assigned
 * button until activation, and removes the prompt 400 units after. ActivateEvent charges MPCost,
 * sets morale to 100 and raises the recovery count, which raises the cost of every later morale
 * offer.
 */
using UnityEngine;

public class MoraleEventEncounter : EventEncounter
{
    /// <summary>
    /// Loaded once and shared by all instances.
    /// </summary>
    private static GameObject _moraleEventPrefab;
    
    private const float MANA_COST_MODIFIER_X = 10f;
    private const float MANA_COST_MODIFIER_Y = 10f;

    private EventActivationPrompt _promptObject;

    private bool _eventDestroyed;

    public MoraleEventEncounter(float eventDistance, string activationButton)
    {
        EventDistance = eventDistance;
        // The cost grows by 10 for each earlier recovery: 0 recoveries cost 10, 2 cost 30.
        // UpdateEvent and SpawnEvent recompute it, so a pending prompt reflects recoveries made
        // since construction.
        MPCost = Mathf.RoundToInt(MANA_COST_MODIFIER_X * StageManager.StageProgress.MoraleRecoveryCount + MANA_COST_MODIFIER_Y);
        
        eventSpawned = false;
        activated    = false;
        _eventDestroyed = false;
        eventActivationButton = activationButton;
    }

    public override void UpdateDistance(float distanceTraveled)
    {
        base.UpdateDistance(distanceTraveled);
        float finalDist = EventDistance - distanceTraveled;
        
        // With EventDistance 1000, the prompt appears once travel passes 600 and is destroyed at
        // 1400. The destroyed flag stops repeated destroys.
        if (finalDist <= -400)
        {
            if (!_eventDestroyed)
            {
                DestroyEvent();
            }
        }
        else if (finalDist < 400 && StageManager.CurrentState == StageState.Running)
        {
            if (!eventSpawned)
            {
                SpawnEvent();
            }
            
            if (!activated)
            {
                ReadInput();
            }
        }
    }

    public override void UpdateEvent()
    {
        base.UpdateEvent();
        
        MPCost = Mathf.RoundToInt(MANA_COST_MODIFIER_X * StageManager.StageProgress.MoraleRecoveryCount + MANA_COST_MODIFIER_Y);
        if (_promptObject != null)
        {
            _promptObject.SetCost(MPCost);
        }
    }
    
    public void ReadInput()
    {
        if (InputManager.GetKeyDown(eventActivationButton))
        {
            ActivateEvent();
        }
    }

    public override void SpawnEvent()
    {
        MPCost = Mathf.RoundToInt(MANA_COST_MODIFIER_X * StageManager.StageProgress.MoraleRecoveryCount + MANA_COST_MODIFIER_Y);
        
        if (_moraleEventPrefab == null)
        {
            _moraleEventPrefab = Resources.Load<GameObject>("Prefabs/Events/EventDialogBox"); 
        }
        
        _promptObject = NGUITools.AddMissingComponent<EventActivationPrompt>(NGUITools.AddChild(GameObject.Find("/UI Root"), _moraleEventPrefab));
        _promptObject.transform.localPosition = new Vector3(Random.Range(minEventXPosition, maxEventXPosition), Random.Range(minEventYPosition, maxEventYPosition), 0);
        _promptObject.SetButton(eventActivationButton);
        _promptObject.SetMessage("Morale String");
        _promptObject.SetCost(MPCost);

        eventSpawned = true;
    }

    public override void ActivateEvent()
    {
        // With too little mana nothing changes and activated stays false, so the button can still
        // be pressed later.
        if (MPCost <= StageManager.StageProgress.PlayerMP)
        {
            StageManager.StageProgress.PlayerMP -= MPCost;
            StageManager.StageProgress.PlayerMorale = 100;
            StageManager.StageProgress.MoraleRecoveryCount++;
            activated = true;
            if (_promptObject != null)
            {
                // The prompt is only hidden here; DestroyEvent destroys its GameObject later.
                _promptObject.gameObject.SetActive(false);
            }
            base.ActivateEvent();
        }
    }

    public override void DestroyEvent()
    {
        if (_promptObject != null)
        {
            Object.Destroy(_promptObject.gameObject);
        }
        _eventDestroyed = true;
        base.DestroyEvent();
    }
}
