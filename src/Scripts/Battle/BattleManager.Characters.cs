/*
 * Manages the battle's object pools and its living characters, and reads the player's input each
 * frame. Actors, status bars and Spine skeletons are pooled: the status bar and skeleton
 * collections are taken from LoadingManager, and the Clear methods destroy a pool's objects and
 * null the pool field. The Summon methods take an actor from the pool, initialize it and pass it
 * to AddCharacter. AddCharacter sorts the actor into AllActors, Allies or Enemies, sets the leader
 * fields, assigns a troop button and gives it a status bar. RemoveCharacter drops the actor from
 * the lists at once and returns it to the pool after a delay. ReadInput branches on game over,
 * stage clear or active battle, and routes button presses to the game-over menu, the allies or the
 * leader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public partial class BattleManager : MonoBehaviour
{
    #region Character Pool
    /// <summary>
    /// Destroys every pooled actor, walking the list backwards so each RemoveAt only shifts entries
    /// that have already been visited.
    /// </summary>
    public void ClearActorPool()
    {
        for (int i = m_actorPool.Count - 1; i >= 0; i--)
        {
            GameObject obj = m_actorPool[i].gameObject;
            m_actorPool.RemoveAt(i);
            Destroy(obj);
        }

        // Once nulled, the actor pool must be assigned again before any later pool access, or that
        // access will fail with a null reference.
        m_actorPool = null;
    }
    #endregion

    #region Battle Status Pool
    /// <summary>
    /// Takes the status bar list prepared by LoadingManager and re-parents each bar under
    /// UIGameObject. It resets each bar's local position, rotation and scale, so the bars start at
    /// the UI root's origin and at unit scale.
    /// </summary>
    public void CreateStatusBarPool()
    {
        m_statusBarPool = LoadingManager.Instance.StatusBarPool;

        for (int i = 0; i < m_statusBarPool.Count; i++)
        {
            Transform UIGameObjectTransform = UIGameObject.transform;
            Transform statusBarPoolTransform = m_statusBarPool[i].transform;
            statusBarPoolTransform.parent = UIGameObjectTransform;
            statusBarPoolTransform.localPosition = Vector3.zero;
            statusBarPoolTransform.localRotation = Quaternion.identity;
            statusBarPoolTransform.localScale = Vector3.one;
            // Bars copy the UI object's layer so they share its rendering layer; the layer does
            // not follow the new parent automatically.
            m_statusBarPool[i].gameObject.layer = UIGameObjectTransform.gameObject.layer;
        }   // end looper
    }

    // add statusbar to the summoned actor
    public StatusBar GetStatusBarFromPool()
    {
        // A bar counts as free while its IsInitialized flag is false, and the first free bar in
        // list order is returned; DestroyStatusBarToPool clears that flag to hand a bar back.
        for (int i = 0; i < m_statusBarPool.Count; i++)
        {
            if (m_statusBarPool[i].IsInitialized == false)
            {  // if not initialize, this works
                return m_statusBarPool[i];
            }   //end if
        }   // end looper

        // Null when every bar in the pool is in use.
        return null;
    }

    // destroy statusbar to the pool
    public void DestroyStatusBarToPool(StatusBar destroyedStatusBar)
    {
        if (destroyedStatusBar == null)
        {
            return;
        }

        // The bar stays in the pool list; hiding it and clearing IsInitialized is all that is
        // needed for GetStatusBarFromPool to return it again.
        destroyedStatusBar.gameObject.SetActive(false);
        destroyedStatusBar.IsInitialized = false;
    }

    public void ClearStatusBarPool()
    {
        // Same backward removal as ClearActorPool; the field is nulled afterwards, so
        // CreateStatusBarPool must run again before the pool is used.
        for (int i = m_statusBarPool.Count - 1; i >= 0; i--)
        {
            GameObject obj = m_statusBarPool[i].gameObject;
            m_statusBarPool.RemoveAt(i);
            Destroy(obj);
        }

        m_statusBarPool = null;
    }
    #endregion

    #region Skeleton Pool
    /// <summary>
    /// Takes the skeleton dictionary and the character type list from LoadingManager; it must run
    /// before GetSkeletonFromPool, which reads m_skeletonAnimationPool directly.
    /// </summary>
    public void CreateSkeletonPool()
    {
        m_skeletonAnimationPool = LoadingManager.Instance.SkeletonAnimationPool;
        AllCharacterTypeList = LoadingManager.Instance.AllCharacterTypeList;
    }

    // get skeleton to the pool
    public SkeletonAnimation GetSkeletonFromPool(string name, bool setActive = true)
    {
        // Each character has up to four pooled copies, keyed "name_1" to "name_4"; for name "X"
        // the keys tried in order are "X_1", "X_2", "X_3" and "X_4".
        for (int i = 1; i <= 4; i++)
        {
            // if skeletonAnimationPool contains what we are looking for
            if (m_skeletonAnimationPool.ContainsKey(string.Format("{0}_{1}", name, i)))
            {
                // then loop until there's an inactive skeletonAnimation
                if (m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)].IsActive == false)
                {
                    // With setActive false the entry is returned but stays marked inactive and
                    // hidden, so a caller can probe for a free copy without claiming it.
                    m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)].IsActive = setActive;
                    if (setActive)
                    {
                        m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)].gameObject.SetActive(true);
                    }

                    return m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)];
                }   // end if
            }
            // else, instantiate another actor dynamically
            else
            {
                // Reached as soon as a key in the sequence is missing, for example "X_2" when only
                // "X_1" exists and is busy; the new instance fills exactly that slot and is
                // returned at once.
                Debug.LogWarning("Failsafe: Instantiating " + name);

                // Enum.Parse throws if name is not a member of CharacterTypes, so this fallback
                // only works for names that match an enum value.
                CharacterTypes charType = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), name);

                CharacterTypes prefabName = CharacterDataManager.Data[charType].CharacterPrefab;
                // A character whose data names a CharacterPrefab is loaded from that prefab's
                // resource path, "Prefabs/<prefab>"; when the entry is None, the character's own
                // type is used as the path instead.
                SkeletonAnimation skeletonAnimation = Instantiate(Resources.Load<SkeletonAnimation>("Prefabs/" + (prefabName != CharacterTypes.None ? prefabName : charType)));
                skeletonAnimation.gameObject.SetActive(false);
                skeletonAnimation.IsActive = false;

                // Keeps the new skeleton alive across scene loads, the same as the pooled copies
                // it joins.
                DontDestroyOnLoad(skeletonAnimation);
                skeletonAnimation.name = name;

                // The instance is renamed to the bare name first, so this key matches the key the
                // loop is probing.
                m_skeletonAnimationPool.Add(string.Format("{0}_{1}", skeletonAnimation.name, i), skeletonAnimation);
                m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)].IsActive = setActive;
                if (setActive)
                {
                    m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)].gameObject.SetActive(true);
                }
                
                return m_skeletonAnimationPool[string.Format("{0}_{1}", name, i)];
            }   // end if
        }   // end looper

        // Reached only when all four keys exist and every copy is active.
        return null;
    }

    // destroy skeleton to the pool
    public void DestroySkeletonToPool(SkeletonAnimation sa)
    {
        if (sa == null)
        {
            return;
        }

        // Marks the skeleton free for GetSkeletonFromPool, hides it and detaches it from its
        // parent, so it no longer moves with that parent or is destroyed along with it.
        sa.IsActive = false;
        sa.gameObject.SetActive(false);
        sa.transform.SetParent(null);
    }

    public void ClearSkeletonPool()
    {
        // Destroys every skeleton, then empties and nulls the dictionary, so CreateSkeletonPool
        // must run again before any skeleton lookup.
        foreach (var item in m_skeletonAnimationPool.Values)
        {
            GameObject obj = item.gameObject;
            Destroy(obj);
        }

        m_skeletonAnimationPool.Clear();
        m_skeletonAnimationPool = null;
    }
    #endregion

    #region Summon functions
	/// <summary>
	/// Returns null without doing anything when the actor pool has no free actor. Otherwise it
	/// names the actor "&lt;type&gt;-Enemy" or "&lt;type&gt;-Ally", initializes it, registers it
	/// through AddCharacter and places it under CharacterLayer with a fixed 20 degree tilt on X.
	/// </summary>
	public Actor SummonCharacter(CharacterTypes charType, Vector3 position, bool isEnemy = false, bool addEnemyToBackRow = false, int levelModifier = 0, ActorData data = null)
    {
		Actor actor = GetActorFromPool();
		if(actor!=null)
		{
            actor.name = charType.ToString() + "-" + (isEnemy ? "Enemy" : "Ally");
            // Initialize must come before AddCharacter, because AddCharacter reads IsEnemy and
            // BaseStats.isBoss.
            actor.Initialize(charType, levelModifier, isEnemy, data);
            AddCharacter(actor, addEnemyToBackRow);
            actor.Position=position;
            actor.transform.rotation = Quaternion.Euler(new Vector3(20.0f, 0, 0));
            // Passing false keeps the local position, rotation and scale already set, rather than
            // preserving the world values.
            actor.transform.SetParent(CharacterLayer, false);
            // A summoned ally uses LayerSpeed 0, consumes the oldest FallenAllies entry if there
            // is one, and adds one combo slot; a boss ally also takes the spell-charged effect
            // onto its mid anchor.
            if (!isEnemy)
            {
                if (actor.BaseStats.isBoss)
                {
                    SpellChargedVFX.transform.SetParent(actor.MidEffectAnchor, false);
                }
                actor.GetComponent<LayerItem>().LayerSpeed = 0f;
                if (FallenAllies.Count > 0)
                {
                    FallenAllies.RemoveAt(0);
                }
                UpdateComboSlotCount(1);
            }
            else
            {
                // Enemies get a LayerSpeed of 200, while allies get 0.
                actor.GetComponent<LayerItem>().LayerSpeed = 200f;
            }
		}

		return actor;
    }

    /// <summary>
    /// Chooses the leader's type from the game version and, for the Princess version, the stage's
    /// BooklessPrincess flag.
    /// </summary>
    public Actor SummonLeaderCharacter(ActorData data = null)
    {
        if (GeneralDataManager.Instance.Version == GameVersion.Princess)
        {
            if (StageManager.Instance.m_data.BooklessPrincess)
            {
                // The integer Random.Range excludes its upper bound, so x is a whole number from
                // -100 to 99; z falls between BATTLE_AREA_WIDTH_MIN and 0.
                return SummonCharacter(CharacterTypes.PrincessNoBook, new Vector3(UnityEngine.Random.Range(-100, 100), 0, UnityEngine.Random.Range(BATTLE_AREA_WIDTH_MIN, 0)), false, false, 0, data);
            }
            else
            {
                return SummonCharacter(CharacterTypes.Princess, new Vector3(UnityEngine.Random.Range(-100, 100), 0, UnityEngine.Random.Range(BATTLE_AREA_WIDTH_MIN, 0)), false, false, 0, data);
            }
        }
        else
        {
            return SummonCharacter(CharacterTypes.Legate, new Vector3(UnityEngine.Random.Range(-100, 100), 0, UnityEngine.Random.Range(BATTLE_AREA_WIDTH_MIN, 0)), false, false, 0, data);
        }
    }

	public Actor SummonEnemyCharacter(CharacterTypes charType, Vector3 position, bool addCharacterToBackRow = false, int levelModifier = 0, float xScaling = 1, string startingAnimation = "")
	{
		// Always summons as an enemy; an xScaling of -1, for example, mirrors the actor
		// horizontally. A non-empty startingAnimation is played at once with the second argument
		// true.
		Actor actor = SummonCharacter(charType, position, true, addCharacterToBackRow, levelModifier);
        actor.transform.localScale = new Vector3(xScaling, 1, 1);
        if (!string.IsNullOrEmpty(startingAnimation))
        {
            actor.SetAnimation(startingAnimation, true);
        }
		return actor;
	}

    /// <summary>
    /// This overload sets IsPositionFixed and records a FixedPosition apart from the spawn
    /// position; it never places the actor in the back row and sets no starting animation.
    /// </summary>
    public Actor SummonEnemyCharacter(CharacterTypes charType, Vector3 initialPosition, Vector3 fixedPosition, int levelModifier = 0, float xScaling = 1)
    {
        Actor actor = SummonCharacter(charType, initialPosition, true, false, levelModifier);
        actor.IsPositionFixed = true;
        actor.FixedPosition = fixedPosition;
        actor.transform.localScale = new Vector3(xScaling, 1, 1);
        return actor;
    }

    public void AddCharacter(Actor objRef, bool addEnemyToBackRow = false)
    {
        AllActors.Add(objRef);

        if (objRef.IsEnemy == true)
        {
            // Back-row enemies go to the front of the Enemies list, so back-row order depends on
            // insertion order.
            if (addEnemyToBackRow)
                Enemies.Insert(0, objRef);
            else
                Enemies.Add(objRef);
            objRef.PlayerTroopInput = Actor.PlayerTroopInputs.None;

            // A boss enemy also becomes EnemyLeader; if more than one is added, the last one wins.
            if (objRef.BaseStats.isBoss)
            {
                EnemyLeader = objRef;
            }
        }
        else
        {
            // A boss ally becomes AllyLeader, gets the Triangle input and camera focus, and is not
            // added to Allies, so Allies holds only the troops.
            if (objRef.BaseStats.isBoss)
            {
                AllyLeader = objRef;
                objRef.PlayerTroopInput = Actor.PlayerTroopInputs.Triangle;

                AssignPrincessSkillName();

                CameraFocusOnActor.Instance.SetActor(AllyLeader, false);
            }
            else
            {
                Allies.Add(objRef);
                // The troop's button comes from its position in PartySetup; a type not found there
                // gives -1 and no button.
                int index = StageManager.StageProgress.PartySetup.IndexOf(objRef.BaseStats.CharacterType);
                // The index is rotated from CurrentFirstButton across the three troop inputs,
                // whose integer values are 2 to 4. Example: with CurrentFirstButton at 3 and index
                // 2, the sum is (3 - 2 + 2) % 3 + 2 = 3.
                Actor.PlayerTroopInputs playerInput = index >= 0 ? (Actor.PlayerTroopInputs)(((int)StageManager.StageProgress.CurrentFirstButton - 2 + index) % 3 + 2) : Actor.PlayerTroopInputs.None;
                if (playerInput != Actor.PlayerTroopInputs.None)
                {
                    objRef.PlayerTroopInput = playerInput;
                }
                else
                {
                    // An ally with no button is removed at once with no delay, but execution still
                    // continues below and gives it a status bar.
                    RemoveCharacter(objRef, 0f);
                }
            }
        }

        // Expects a free status bar in the pool, because the result is initialized here without a
        // null check.
        objRef.sb = GetStatusBarFromPool();
        objRef.sb.Initialize(objRef);
        objRef.isInitialized = true;

        // During the battle phase the bar is shown right away; in other phases it stays hidden.
        if (StageManager.CurrentState == StageState.EngageBattle)
        {
            objRef.sb.gameObject.SetActive(true);

            // Only troop allies, whose input is above Triangle, have a troop AP indicator; the
            // indicator slot is the input value minus 2, giving slots 0 to 2.
            if (!objRef.IsEnemy && objRef.PlayerTroopInput > Actor.PlayerTroopInputs.Triangle)
            {
                if (BreakMode)
                {
                    // In BreakMode the troop's ATB is set to 300 and both AP indicators turn light
                    // blue; otherwise they are reset to white.
                    objRef.CurrentATBPercentage = 300f;
                    objRef.sb.APUsableIndicator.color = new Color32(125, 170, 255, 255);
                    TroopAPUsableIndicator[(int)objRef.PlayerTroopInput - 2].color = new Color32(125, 170, 255, 255);
                }
                else
                {
                    objRef.sb.APUsableIndicator.color = new Color32(255, 255, 255, 255);
                    TroopAPUsableIndicator[(int)objRef.PlayerTroopInput - 2].color = new Color32(255, 255, 255, 255);
                }
            }
        }
    }

    /// <summary>
    /// Removes the actor from all three lists and clears its States immediately, so other code
    /// stops seeing it right away. Returning it to the pool and the battle-end check wait for delay
    /// seconds inside a DOTween sequence.
    /// </summary>
    public void RemoveCharacter(Actor objRef, float delay, bool checkBattleEnd = true)
    {
        objRef.States = null;

        if (Allies.Contains(objRef))
        {
            Allies.Remove(objRef);
        }

        if (Enemies.Contains(objRef))
        {
            Enemies.Remove(objRef);
        }

        if (AllActors.Contains(objRef))
        {
            AllActors.Remove(objRef);
        }

        // Input reading stops as soon as the last enemy leaves the list.
        if (Enemies.Count == 0)
        {
            IsReadInput = false;
        }

		// The field keeps only the latest sequence; an earlier sequence still running keeps
		// playing and fires its own callback.
		CharacterRemoveSequence = DOTween.Sequence();
        CharacterRemoveSequence.AppendInterval(delay);
		CharacterRemoveSequence.AppendCallback(delegate ()
		{
			// The ally leader is never returned to the actor pool; only the AllyLeader reference
			// is cleared, while other actors go back through DestroyActorToPool.
			if (objRef != AllyLeader)
            {
                DestroyActorToPool(objRef);
            }
            else
            {
                AllyLeader = null;
            }

            if (EnemyLeader == objRef)
            {
                EnemyLeader = null;
            }
            
            //game end
            if(StageManager.CurrentState == StageState.EngageBattle || StageManager.CurrentState == StageState.EventDialogue)
            {
                // The battle-end check runs only in the EngageBattle or EventDialogue state, and
                // callers can skip it by passing checkBattleEnd as false.
                if (checkBattleEnd)
                {
                    CheckBattleEnd();
                }
            }
		});
		CharacterRemoveSequence.Play();
    }

	/// <summary>
	/// Returns the first actor in AllActors of the given type, or null if there is none; when
	/// duplicates exist, the one that was added first wins.
	/// </summary>
	public Actor FindActor(CharacterTypes type)
	{
		for (int i = 0; i < AllActors.Count; i++)
        {
            if (AllActors[i].BaseStats.CharacterType == type)
            {
                return AllActors[i];
            }
        }
        return null;
	}
    #endregion

    #region Switch List of Fallen Allies
    /// <summary>
    /// Get list of fallen allies in party and can be summoned.
    /// </summary>
    /// <returns>List of fallen allies in party setup.</returns>
    public List<int> GetListOfFallenAllies()
    {
        // For each PartySetup type with no matching actor in Allies, it probes the skeleton pool
        // without claiming a copy, and records the type's party index if the probe succeeds.
        List<int> temp = new List<int>();

        foreach (CharacterTypes type in StageManager.StageProgress.PartySetup)
        {
            bool flag = false;
            
            // The flag ends the inner scan at the first living match.
            for(int j=0; j<Allies.Count && !flag; j++)
            {
                if (Allies[j].BaseStats.CharacterType == type) flag = true;
            }

            if (!flag)
            {
                // The probe passes setActive false; when a key is missing it can still create a
                // new pooled skeleton through the fallback branch.
                if (GetSkeletonFromPool(type.ToString(), false) != null)
                {
                    temp.Add(StageManager.StageProgress.PartySetup.IndexOf(type));
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Search an available character from the pool.
    /// </summary>
    /// <returns>CharacterType from the pool.</returns>
    public CharacterTypes SearchAvailableCharacterPool()
    {
        List<int> charTypes = GetListOfFallenAllies();

        if (charTypes.Count > 0)
        {
            // The integer Random.Range excludes its maximum, so any of the fallen entries can be
            // picked.
            int i = UnityEngine.Random.Range(0, charTypes.Count);

            if (charTypes[i] >= 0)
            {
                CharacterTypes temp = StageManager.StageProgress.PartySetup[charTypes[i]];
                // Stores the troop input that matches the chosen party index, which is the index
                // plus 2; for example, index 1 gives input value 3.
                TempTroopInput = (Actor.PlayerTroopInputs)(charTypes[i] + 2);
                return temp;
            }
            else
            {
                return CharacterTypes.None;
            }
        }
        else
        {
            return CharacterTypes.None;
        }
    }
    #endregion

    /// <summary>
    /// Check if a character is alive in party.
    /// </summary>
    /// <param name="character">Character to check.</param>
    /// <returns>Alive status of a character.</returns>
    public bool IsCharacterAlive(CharacterTypes character)
    {
        // For a non-Princess character it also matches the "Chaos" and "Order" variants: for type
        // X it checks X, XChaos and XOrder. Enum.Parse throws if either variant name is missing
        // from CharacterTypes.
        CharacterTypes characterChaos = character, characterOrder = character;

        if (character != CharacterTypes.Princess)
        {
            characterChaos = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), character + "Chaos");
            characterOrder = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), character + "Order");
        }
        else
        {
            // In the Legate version the Princess query checks the Legate instead, while the two
            // variant slots still hold Princess.
            if(GeneralDataManager.Instance.Version==GameVersion.Legate)
            {
                character = CharacterTypes.Legate;
            }
        }

        for (int i = 0; i < AllActors.Count; i++)
        {
            if(AllActors[i].BaseStats.CharacterType == character || AllActors[i].BaseStats.CharacterType == characterChaos
                || AllActors[i].BaseStats.CharacterType == characterOrder)
            {
                // A matching actor counts as alive only while its Health is above zero.
                if(AllActors[i].Health > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs one frame of input. Nothing is read during a tutorial popup; after that it handles the
    /// game-over menu, then the stage-clear confirm, then battle controls when the battle is active
    /// and enemies remain.
    /// </summary>
    private void ReadInput()
    {
        if (TutorialPopup.IsPlaying)
        {
            return;
        }

        if (IsGameOver && IsReadInput)
        {
            // In one-life mode, confirm deletes the save, keyed by difficulty and version, from
            // both PlayerPrefs and the Steam save, then loads the title scene; no menu is shown.
            if (GeneralDataManager.Instance.Difficulty == GameDifficulty.OneLifeMode)
            {
                if (InputManager.GetKeyDown("CONFIRM"))
                {
                    AudioController.Stop("Screen Game Over", 3.0f);
                    PlayerPrefs.DeleteKey("SaveData" + GameDifficulty.OneLifeMode + GeneralDataManager.Instance.Version);
                    SteamSave.DeleteOneLifeModeSave("SaveData" + GameDifficulty.OneLifeMode + GeneralDataManager.Instance.Version);
                    LoadingManager.Instance.PreLoadLevel("TitleScene");
                }
            }
            else
            {
                if (InputManager.GetKeyDown("CONFIRM"))
                {
                    AudioController.Stop("Screen Game Over", 3.0f);
                    // Menu index 0 reloads the stage and 1 opens the map scene for the current
                    // version; any higher index is the checkpoint retry.
                    if (m_gameOverMenuIdx == 0)
                    {
                        LoadingManager.Instance.PreLoadLevel("StageScene");
                    }
                    else if (m_gameOverMenuIdx == 1)
                    {
                        LoadingManager.Instance.PreLoadLevel("MapScene" + GeneralDataManager.Instance.Version.ToString());
                    }
                    else
                    {
                        // A retry already playing ignores further confirms, so the sequence cannot
                        // be stacked.
                        if (gameOverSeq != null && gameOverSeq.IsPlaying())
                        {
                            return;
                        }
                        StopCoroutine("TweenHighlightColor");
                        DOTween.Kill("TweenHighlight");
                        // The retry timeline runs about 5.15 s in total. The widget fades out over
                        // 1 s, then after 1 s the checkpoint loads; 2 s later the screen fades in
                        // and the battle is restored; 1.15 s after that the game-over state
                        // clears.
                        gameOverSeq = DOTween.Sequence();
                        gameOverSeq.Append(DOTween.To(delegate {
                            return GameOverWidget.alpha;
                        }, delegate (float x)
                        {
                            GameOverWidget.alpha = x;
                        }, 0f, 1.0f).SetEase(Ease.OutQuad));
                        gameOverSeq.AppendInterval(1.0f);
                        gameOverSeq.AppendCallback(delegate
                        {
                            CheckpointManager.LoadCheckpoint();
                        });
                        gameOverSeq.AppendInterval(2.0f);
                        gameOverSeq.AppendCallback(delegate
                        {
                            DOTween.To(delegate {
                                return OpEndFadeSprite.color;
                            }, delegate (Color x)
                            {
                                OpEndFadeSprite.color = x;
                            }, new Color32(255, 255, 255, 0), 1f).SetEase(Ease.OutQuad);
                            // Marks the battle as a retry, restarts the BGM and re-enables every
                            // enemy that the game over had left disabled.
                            IsRetryBattle = true;

                            StageManager.PlayBGM();

                            // The leader plays its side-step animation only when GetActors(true)
                            // returns at most one actor.
                            List<Actor> actors = AllyLeader.GetActors(true);
                            if (actors.Count <= 1)
                                AllyLeader.SetAnimation(AllyLeader.SpineAnimationList.SideStepFront, true);

                            for (int i = 0; i < Enemies.Count; i++)
                                Enemies[i].enabled = true;
                        });
                        // IsGameOver stays true until this last step, which keeps the game-over
                        // branch active and blocks new menu input in the meantime.
                        gameOverSeq.AppendInterval(1.15f);
                        gameOverSeq.AppendCallback(delegate
                        {
                            OpEndFadeSprite.color = new Color32(0, 0, 0, 0);
                            IsGameOver = false;
                        });
                        gameOverSeq.Play();
                    }
                }
                else if (InputManager.GetKeyDown("ANALOGUP"))
                {
                    // Each direction moves the cursor once on press, then records the action and
                    // key so that holding the key can auto-repeat.
                    MoveGameOverCursorUp();
                    m_buttonAction = MoveGameOverCursorUp;
                    m_buttonHold = "ANALOGUP";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
                }
                else if (InputManager.GetKeyDown("ANALOGDOWN"))
                {
                    MoveGameOverCursorDown();
                    m_buttonAction = MoveGameOverCursorDown;
                    m_buttonHold = "ANALOGDOWN";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
                }
                else if (InputManager.GetKeyDown("UP"))
                {
                    MoveGameOverCursorUp();
                    m_buttonAction = MoveGameOverCursorUp;
                    m_buttonHold = "UP";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
                }
                else if (InputManager.GetKeyDown("DOWN"))
                {
                    MoveGameOverCursorDown();
                    m_buttonAction = MoveGameOverCursorDown;
                    m_buttonHold = "DOWN";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
                }

                // Releasing the held key stops the repeat coroutine; while the key is held and no
                // repeat is running, one is started.
                if (m_isButtonHold)
                {
                    if (!InputManager.GetKey(m_buttonHold))
                    {
                        m_isButtonHold = false;
                        if (m_buttonHoldCoroutine != null)
                        {
                            StopCoroutine(m_buttonHoldCoroutine);
                            m_buttonHoldCoroutine = null;
                        }
                    }
                    else if (m_buttonHoldCoroutine == null)
                    {
                        m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
                    }
                }
            }
        }
        else if (IsStageClear && IsReadInput)
        {
            // On stage clear, confirm calls NextStage with 0.
            if (InputManager.GetKeyDown("CONFIRM"))
            {
                NextStage(0);
            }
        }
        else if (StageManager.CurrentState == StageState.EngageBattle && Enemies.Count > 0)
        {
            // The switch buttons are handled before the per-ally loop, so a switch and ally
            // actions can happen in the same frame.
            if (InputManager.GetKeyDown("SWITCH_CW"))
            {
                SwitchClockwise();
            }
            else if (InputManager.GetKeyDown("SWITCH_CCW"))
            {
                SwitchCounterClockwise();
            }

            for (int i = 0; i < Allies.Count; i++)
            {
                // An ally is processed only if it is ready and enabled, and either its state
                // accepts input or it is paralysed or petrified; those two traits still need input
                // for mashing.
                if (!(Allies[i].CurrentState.IsReadInput || Allies[i].Traits.ContainsKey(TraitTypes.Paralysis) || Allies[i].Traits.ContainsKey(TraitTypes.Petrified)) || !Allies[i].isReady || !Allies[i].enabled)
                {
                    continue;
                }

                string buttonInput = string.Empty;

                // The troop input maps to an ACTION_1 to ACTION_4 button; an unmatched input
                // leaves the button name empty.
                switch (Allies[i].PlayerTroopInput)
                {
                    case Actor.PlayerTroopInputs.Triangle:
                        buttonInput = "ACTION_1";
                        break;
                    case Actor.PlayerTroopInputs.Circle:
                        buttonInput = "ACTION_2";
                        break;
                    case Actor.PlayerTroopInputs.Cross:
                        buttonInput = "ACTION_3";
                        break;
                    case Actor.PlayerTroopInputs.Square:
                        buttonInput = "ACTION_4";
                        break;
                    default:
                        break;
                }

                // Both the held state and the press of this frame are read once and used in the
                // branches below.
                bool isBasicInputOn = InputManager.GetKey(buttonInput);
                bool basicInput = InputManager.GetKeyDown(buttonInput);

                // While paralysed or petrified, each press shortens that trait's Duration by one
                // and shakes the ally, so mashing frees it sooner.
                if (Allies[i].Traits.ContainsKey(TraitTypes.Paralysis))
                {
                    if (basicInput)
                    {
                        Allies[i].Traits[TraitTypes.Paralysis].Duration--;
                        Allies[i].Shake(8, 0);
                    }
                }
                else if (Allies[i].Traits.ContainsKey(TraitTypes.Petrified))
                {
                    if (basicInput)
                    {
                        Allies[i].Traits[TraitTypes.Petrified].Duration--;
                        Allies[i].Shake(8, 0);
                    }
                }
                else
                {
                    // Pressing BLOCK enters the Block state for any ally that has one, and the
                    // attack button is ignored in that frame.
                    if (InputManager.GetKeyDown("BLOCK"))
                    {
                        if (Allies[i].States.ContainsKey(StateTypes.Block))
                        {
                            Allies[i].SetState(StateTypes.Block);
                        }
                    }
                    else if (InputManager.GetKey("BLOCK") && Allies[i].CurrentState == Allies[i].States[StateTypes.Idle])
                    {
                        // Holding BLOCK also puts an ally into Block once it returns to Idle, so
                        // block continues after an action ends.
                        if (Allies[i].States.ContainsKey(StateTypes.Block))
                        {
                            Allies[i].SetState(StateTypes.Block);
                        }
                    }
                    else
                    {
                        // The held flag is updated every frame the ally is processed here, and the
                        // basic action fires only on the frame the button goes down.
                        Allies[i].IsBasicInputOn = isBasicInputOn;

                        if (basicInput)
                        {
                            // An ally listed in PerfectBlockActor clears AttackLink before its
                            // basic attack.
                            if (PerfectBlockActor.Contains(Allies[i]))
                            {
                                AttackLink = false;
                            }

                            Allies[i].BasicInput();
                        }
                    }
                }
            }

            if (AllyLeader != null)
            {
                // The first frame with no troops left starts comeback mode: a voice line chosen by
                // version and language, a notification coroutine, BGM at half volume faded over 1
                // s, and a heartbeat. ComebackState keeps this from running again.
                if (Allies.Count == 0 && !ComebackState)
                {
                    if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                    {
                        if (GeneralDataManager.IsJapaneseVoice)
                        {
                            AudioController.Play("princess_desperationmode_JP");
                        }
                        else
                        {
                            AudioController.Play("princess_desperationmode");
                        }
                    }
                    else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                    {
                        if (GeneralDataManager.IsJapaneseVoice)
                        {
                            AudioController.Play("legate_desperationmode_JP");
                        }
                        else
                        {
                            AudioController.Play("legate_desperationmode");
                        }
                    }

                    ComebackState = true;
                    StartCoroutine("MashTriangleNotification");
                    AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume / 2f, 1f);
                    AudioController.Play("heartbeat");
                }

                if (AllyLeader.CurrentState.IsReadInput)
                {
                    // Desperation charge: with no troops and no MagicJammer, each ACTION_1 press
                    // while the main gauge is below skill.Cost adds OVERDRIVE_INCREMENT_HIT to all
                    // three gauges.
                    if (MainODGauge < skill.Cost && Allies.Count == 0 && InputManager.GetKeyDown("ACTION_1") && !MagicJammer)
                    {
                        MainODGauge += OVERDRIVE_INCREMENT_HIT;
                        UpODGauge += OVERDRIVE_INCREMENT_HIT;
                        DownODGauge += OVERDRIVE_INCREMENT_HIT;
                        AudioController.Play("desperatecharge");

                        PrincessMagicRestoreVFX();
                    }

                    // The held direction enlarges the matching overdrive bar to full size and
                    // shrinks the other two to 0.7; with no direction held, the main bar is the
                    // full-size one.
                    if (InputManager.GetKey("UP") || InputManager.GetKey("ANALOGUP"))
                    {
                        MainODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                        UpODBar.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
                        DownODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    }
                    else if (InputManager.GetKey("DOWN") || InputManager.GetKey("ANALOGDOWN"))
                    {
                        MainODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                        UpODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                        DownODBar.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else
                    {
                        MainODBar.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
                        UpODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                        DownODBar.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    }

                    // Down is checked before up, so holding both with ACTION_1 triggers the
                    // offense skill; since && binds before ||, each pair reads as ACTION_1 plus
                    // one direction.
                    if (InputManager.GetKeyDown("ACTION_1") && InputManager.GetKey("DOWN") || InputManager.GetKeyDown("ACTION_1") && InputManager.GetKey("ANALOGDOWN"))
                    {
                        isPlayerMagic = true;
                        RGActionExtension.Call(AllyLeader.OnSkillOffenseInputTriggered);
                    }
                    else if (InputManager.GetKeyDown("ACTION_1") && InputManager.GetKey("UP") || InputManager.GetKeyDown("ACTION_1") && InputManager.GetKey("ANALOGUP"))
                    {
                        isPlayerMagic = true;
                        RGActionExtension.Call(AllyLeader.OnSkillDefenseInputTriggered);
                    }
                    else if (InputManager.GetKeyDown("ACTION_1"))
                    {
                        isPlayerMagic = true;
                        RGActionExtension.Call(AllyLeader.OnBasicInputTriggered);
                    }

                    // On stages NPI0010 and NLI0010, once isPlayerMagic is set, every enemy
                    // carrying CharredPox also gains the Hawkeye, Savage, Pierce and Rend traits.
                    if (GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 || GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010)
                    {
                        // apply trait when an enemy has charred pox
                        if (isPlayerMagic)
                        {
                            for (int i = 0; i < Enemies.Count; i++)
                            {
                                if (Enemies[i].Traits.ContainsKey(TraitTypes.CharredPox) && Enemies[i] != null)
                                {
                                    Enemies[i].AddOrUpdateTraits(TraitTypes.Hawkeye, 10, 100, false);
                                    Enemies[i].AddOrUpdateTraits(TraitTypes.Savage, 10, 100, false);
                                    Enemies[i].AddOrUpdateTraits(TraitTypes.Pierce, 10, 100, false);
                                    Enemies[i].AddOrUpdateTraits(TraitTypes.Rend, 10, 100, false);
                                }
                            }
                        }
                    }

                    // SKILL does nothing unless a trigger card skill is pending.
                    if (InputManager.GetKeyDown("SKILL"))
                    {
                        if (ActionTrigger.SkillID != TriggerSkillID.None)
                        {
                            // With no troops left, the card instead refills each gauge to its
                            // skill's cost, consumes and hides the card, and adds 50 to the grade
                            // counter; otherwise the card's skill runs normally.
                            if (Allies.Count == 0)
                            {
                                UseCardMagicRestoreEffect(AllyLeader);
                                AudioController.Play("usecard");
                                MainODGauge = skill.Cost;
                                UpODGauge = Lskill.Cost;
                                DownODGauge = Rskill.Cost;
                                ActionTrigger.SkillID = TriggerSkillID.None;
                                TriggerCardGameObject.SetActive(false);
                                TriggerCardGradeCounter += 50;
                            }
                            else
                            {
                                UseCardEffect(AllyLeader);
                                AudioController.Play("usecard");
                                ActionTrigger.ExecuteSkill();
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Repeats action while button stays held. The first repeat fires after 0.5 s, and each later
	/// wait is 0.1 s shorter until the interval is no longer above 0.2 s.
	/// </summary>
	public IEnumerator ButtonHold(Action action, string button)
	{
		float interval = 0.5f;
		while(InputManager.GetKey(button)==true)
		{
			yield return new WaitForSeconds(interval);
            action();
			if(interval>0.2f)
			{
				interval-=0.1f;
			}
		}
		// Clearing the field on release lets ReadInput start a fresh repeat the next time the key
		// is held.
		m_buttonHoldCoroutine=null;
	}

    public void MoveGameOverCursorUp()
    {
        // The game-over menu has two entries by default. It drops to one on the first stage of
        // either version until that stage is cleared, and grows to three, adding retry from
        // checkpoint, once a checkpoint is reached.
        int maxIndex = 2;
        if ((GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)) ||
            (GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)))
        {
            maxIndex = 1;
        }
        else if (CheckpointManager.CheckpointReached)
        {
            maxIndex = 3;
        }
        // Adding maxIndex - 1 instead of subtracting 1 keeps the operand non-negative, so the
        // index wraps upward. Example: maxIndex 3, index 0 gives (0 + 2) % 3 = 2; with maxIndex 1
        // the index is always 0.
        m_gameOverMenuIdx = (m_gameOverMenuIdx + maxIndex - 1) % maxIndex;
        SetGameOverCursor();
    }

    public void MoveGameOverCursorDown()
    {
        int maxIndex = 2;
        if ((GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)) ||
            (GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)))
        {
            maxIndex = 1;
        }
        else if (CheckpointManager.CheckpointReached)
        {
            maxIndex = 3;
        }
        // Wraps downward. Example: maxIndex 3, index 2 gives (2 + 1) % 3 = 0.
        m_gameOverMenuIdx = (m_gameOverMenuIdx + 1) % maxIndex;
        SetGameOverCursor();
    }

    public void MovePauseCursorUp()
    {
        // The pause cursor moves and plays the cursor sound only while no forfeit confirmation is
        // open, cycling between two entries with the same wrapping formula as the game-over menu.
        if (!m_isForfeitConfirmation)
        {
            AudioController.Play("ui_cursor");
            int max = 2;
            m_pauseMenuIdx = (m_pauseMenuIdx + max - 1) % max;
            SetPauseCursor();
        }
    }

    public void MovePauseCursorDown()
    {
        if (!m_isForfeitConfirmation)
        {
            AudioController.Play("ui_cursor");
            int max = 2;
            m_pauseMenuIdx = (m_pauseMenuIdx + 1) % max;
            SetPauseCursor();
        }
    }
};
