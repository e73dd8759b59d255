/*
 * Offers, for mana, to summon a fallen hero back and heal the party, or only to heal when the
 * party is full. The distance window and input handling match the morale offer: a prompt appears
 * within 400 units before EventDistance while the stage is running and is destroyed 400 units past
 * it. The prompt text depends on whether the live ally count has reached the party setup size.
 * UpdateEvent switches the text to the heal offer once the party is full.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ReinforceEventEncounter : EventEncounter
{
    private static GameObject _reinforceEventPrefab;
    
    private const float MANA_COST_MODIFIER_X = 10f;
    private const float MANA_COST_MODIFIER_Y = 10f;

    private EventActivationPrompt _promptObject;

    private bool _eventDestroyed;
    
    /// <summary>
    /// Overwritten in ActivateEvent with the hero actually summoned.
    /// </summary>
    private CharacterTypes _spawnedHero;

    public ReinforceEventEncounter(float eventDistance, CharacterTypes spawnedHero, string activationButton)
    {
        EventDistance = eventDistance;
        // The cost is 10 per living ally plus 10, so three allies cost 40. UpdateEvent recomputes
        // it, so the cost follows allies joining or falling.
        MPCost = Mathf.RoundToInt(MANA_COST_MODIFIER_X * BattleManager.Instance.Allies.Count + MANA_COST_MODIFIER_Y);
        
        eventSpawned = false;
        activated    = false;
        _eventDestroyed = false;

        _spawnedHero = spawnedHero;
        eventActivationButton = activationButton;
        
        Initialize();
    }

    public void Initialize()
    {
        
    }

    public override void UpdateDistance(float distanceTraveled)
    {
        base.UpdateDistance(distanceTraveled);
        float finalDist = EventDistance - distanceTraveled;
        
        // Same window as the morale offer: destroyed once travel is 400 past EventDistance, and
        // shown and read only inside 400 before it while the stage is running.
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
        
        MPCost = Mathf.RoundToInt(MANA_COST_MODIFIER_X * BattleManager.Instance.Allies.Count + MANA_COST_MODIFIER_Y);
        if (_promptObject != null)
        {
            _promptObject.SetCost(MPCost);
            
            if (BattleManager.Instance.Allies.Count >= StageManager.StageProgress.PartySetup.Count)
            {
                _promptObject.SetMessage(string.Format("Should we heal our heroes to prepare for upcoming battle?"));
            }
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
        
        if (_reinforceEventPrefab == null)
        {
            _reinforceEventPrefab = Resources.Load<GameObject>("Prefabs/Events/EventDialogBox"); 
        }
        
        _promptObject = NGUITools.AddMissingComponent<EventActivationPrompt>(NGUITools.AddChild(GameObject.Find("/UI Root"), _reinforceEventPrefab));
        _promptObject.transform.localPosition = new Vector3(Random.Range(minEventXPosition, maxEventXPosition), Random.Range(minEventYPosition, maxEventYPosition), 0);
        _promptObject.SetButton(eventActivationButton);
        
        // A full party, with allies at least equal to the setup count, gets the heal message; a
        // smaller party gets the reinforcement message.
        if (BattleManager.Instance.Allies.Count >= StageManager.StageProgress.PartySetup.Count)
        {
            _promptObject.SetMessage(string.Format("Should we heal our heroes to prepare for upcoming battle?"));

        }
        else
        {
            _promptObject.SetMessage(string.Format("We are lacking manpower. Don't you think summoning more reinforcement would be wise?"));
        }
        _promptObject.SetCost(MPCost);

        eventSpawned = true;
    }

    public override void ActivateEvent()
    {
        // With too little mana nothing changes, and input is still read on later updates.
        if (MPCost <= StageManager.StageProgress.PlayerMP)
        {
            StageManager.StageProgress.PlayerMP -= MPCost;

            // Only when allies are missing: one fallen-ally index is picked uniformly, since the
            // int overload of Random.Range excludes Count. A negative entry is skipped without a
            // retry. Otherwise the hero at that index of PartySetup is summoned at (-200, 0, -30).
            if (BattleManager.Instance.Allies.Count < StageManager.StageProgress.PartySetup.Count)
            {
                var temp = BattleManager.Instance.GetListOfFallenAllies();
                if (temp.Count > 0)
                {
                    var chosen = Random.Range(0, temp.Count);
                    if (temp[chosen] >= 0)
                    {
                        _spawnedHero = StageManager.StageProgress.PartySetup[temp[chosen]];
                        BattleManager.Instance.SummonCharacter( _spawnedHero, new Vector3(-200, 0, -30));
                    }
                }
            }
            
            // Every ally in the list is restored to MaxHealth, with or without a summon.
            foreach (var ally in BattleManager.Instance.Allies)
            {
                ally.Health = ally.MaxHealth;
            }
            
            activated = true;
            _promptObject.gameObject.SetActive(false);
            base.ActivateEvent();
        }
    }

    public override void DestroyEvent()
    {
        if (_promptObject != null)
        {
            NGUITools.Destroy(_promptObject.gameObject);
        }
        _eventDestroyed = true;
        base.DestroyEvent();
    }
}
