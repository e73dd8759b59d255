/*
 * Turns a party code into a battle that starts once the scrolling distance passes a trigger point.
 * The constructor looks up the battle data and re-arms any scripted battle events. SpawnEvent
 * summons the listed enemies to the right of the field and sets the trigger point. UpdateDistance
 * calls ActivateEvent when that point is reached, and ActivateEvent spawns first if that has not
 * happened yet. A code with no data still goes through spawn and activation, but hands control
 * back to StageManager instead of starting a battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleEventEncounter : EventEncounter
{
    private BattleData _data;
    private List<Actor> _partyMembers;
    /// <summary>
    /// Holds the X coordinate of each summoned enemy, in the same order as _partyMembers,
    /// fixed-position members included.
    /// </summary>
    private List<float> _initialPosition;
    private List<BattleEvent> _specialEvent;

    public BattleEventEncounter(string partyCode, float eventDistance, List<BattleEvent> events = null)
    {
        EventDistance = eventDistance;
        MPCost = 0;
        
        eventSpawned = false;
        activated = false;

        _specialEvent = events;
        if (_specialEvent != null)
        {
            // Clears each scripted event's executed flag so it can fire again in this encounter,
            // even if the same objects ran before.
            for (int i = 0; i < _specialEvent.Count; i++)
            {
                _specialEvent[i].isExecuted = false;
            }
        }
        
        Initialize(partyCode);
    }

    public void Initialize(string partyCode)
    {
        // A missing code leaves _data null. SpawnEvent then summons nothing, and ActivateEvent
        // skips the battle.
        if (!BattleDataManager.Data.TryGetValue(partyCode, out _data))
        {
            Debug.LogWarning(partyCode + " DOESN'T EXIST IN THE BATTLE DATA");
            AudioController.Play("missingbattle");
            _data = null;
        }
    }

    public override void UpdateDistance(float distanceTraveled)
    {
        base.UpdateDistance(distanceTraveled);

        // Nothing triggers before SpawnEvent, because EventDistance only holds the real trigger
        // point after spawning.
        if (eventSpawned)
        {
            float finalDist = EventDistance - distanceTraveled;

            if (finalDist <= 0 && !activated)
            {
                ActivateEvent();
            }
        }
    }

    public override void SpawnEvent()
    {
        _partyMembers   = new List<Actor>();
        _initialPosition= new List<float>();
    
        // Stays 0 when there is no data or no members, so the next UpdateDistance with a
        // non-negative distance activates at once. Otherwise the battle starts 200 units after the
        // enemies appear.
        EventDistance = 0;
        
        if (_data != null)
        {
            if (_data.PartyMembers.Count > 0)
            {
                EventDistance = BackgroundMovementManager.Instance.DistanceTraveled + 200;
            }
            
            for (int i = 0; i < _data.PartyMembers.Count; i++)
            {
                float xPos = 0;
                float zMinPos = -30f, zMaxPos = 0;

                if (_data.PartyMembers[i].IsPositionFixed)
                {
                    // For fixed members, X is the midpoint of the enemy side-step range plus the
                    // member's offset plus 350. Z centres on -15 (the midpoint of -30 and 0) plus
                    // the offset.
                    xPos = (BattleManager.Instance.EnemySideStepMax + BattleManager.Instance.EnemySideStepMin) / 2f + _data.PartyMembers[i].FixedPosition.x + 350f;

                    Vector3 spawnPos = new Vector3(xPos, 0 + _data.PartyMembers[i].FixedPosition.y, (zMinPos + zMaxPos) / 2f + _data.PartyMembers[i].FixedPosition.z);
                    
                    Actor enemy = BattleManager.Instance.SummonEnemyCharacter(_data.PartyMembers[i].MemberType,
                                                         spawnPos,
                                                         levelModifier:_data.PartyMembers[i].LevelModifier,
                                                         xScaling: _data.PartyMembers[i].Scaling,
                                                         startingAnimation: _data.PartyMembers[i].StartingAnimation
                    );
                    enemy.IsPositionFixed = true;
                    _partyMembers.Add(enemy);
                }
                else
                {
                    // Non-fixed members fill columns SideStepArea/3 apart, counted back from
                    // EnemySideStepMax, and the last member always takes the 4/3 column. With 4
                    // members, indices 0, 1 and 2 sit 1/3, 2/3 and 3/3 back. With 3 members, the
                    // first two start at 2/3. With 2 members, the first sits at 3/3. Every column
                    // is then shifted by +350.
                    if (i == _data.PartyMembers.Count - 1)//back row
                    {
                        xPos = BattleManager.Instance.EnemySideStepMax - 4 * BattleManager.Instance.SideStepArea / 3 + 350f;
                    }
                    else if (_data.PartyMembers.Count == 4)
                    {
                        xPos = BattleManager.Instance.EnemySideStepMax - (i + 1) * BattleManager.Instance.SideStepArea / 3 + 350f;
                    }
                    else if(_data.PartyMembers.Count == 3)
                    {
                        xPos = BattleManager.Instance.EnemySideStepMax - (i + 2) * BattleManager.Instance.SideStepArea / 3 + 350f;
                    }
                    else
                    {
                        xPos = BattleManager.Instance.EnemySideStepMax - (i + 3) * BattleManager.Instance.SideStepArea / 3 + 350f;
                    }

                    // Alternates depth bands: odd indices get a random Z in [-30, -20] and even
                    // ones a random Z in [-10, 0], so adjacent members sit in different bands.
                    if (i % 2 == 1)
                    {
                        zMinPos = -30f;
                        zMaxPos = -20f;
                    }
                    else
                    {
                        zMinPos = -10f;
                        zMaxPos = 0f;
                    }
                    
                    _partyMembers.Add(BattleManager.Instance.SummonEnemyCharacter(_data.PartyMembers[i].MemberType,
                        new Vector3(xPos, 0, Random.Range(zMinPos, zMaxPos)),
                        false,
                        _data.PartyMembers[i].LevelModifier, 
                        xScaling: _data.PartyMembers[i].Scaling,
                        startingAnimation: _data.PartyMembers[i].StartingAnimation));    
                }
                

                _initialPosition.Add(xPos);
            }

            if (_specialEvent != null)
            {
                // Replaces the battle's event pool with a copy of this encounter's events, or with
                // an empty list, so events from an earlier battle don't carry over.
                BattleManager.Instance.BattleEventPool = new List<BattleEvent>(_specialEvent);
            }
            else
            {
                BattleManager.Instance.BattleEventPool = new List<BattleEvent>();
            }
        }

        // Marked as spawned even without data, so ActivateEvent won't spawn a second time.
        eventSpawned = true;
    }

    public override void ActivateEvent()
    {
        // Activation can arrive before any spawn, so the enemies and the trigger point are set up
        // first.
        if (!eventSpawned)
        {
            SpawnEvent();
        }
        
        base.ActivateEvent();

        if (_data != null)
        {
            BattleManager.Instance.StartBattle();
        }
        else
        {
            // With no data, no battle runs; another encounter is queued and this one is removed.
            StageManager.Instance.AddEncounterToQueue();
            StageManager.DestroyCurrentEvent();
        }

        activated = true;
    }

}
