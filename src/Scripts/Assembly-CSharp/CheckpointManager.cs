/*
 * Keeps a static snapshot of a battle so it can be rebuilt later. SaveCheckpoint copies the
 * overdrive gauges, camera values and action trigger from BattleManager.Instance, and turns the
 * leader, allies and enemies into ActorData copies. LoadCheckpoint removes the current characters,
 * then uses a DOTween sequence to restore the gauges and summon the leader and party, wait one
 * second, and then summon the enemies and restore the camera. The static constructor calls Reset,
 * so the lists exist before the first save. LoadCheckpoint relies on SaveCheckpoint having filled
 * these fields since the last Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class CheckpointManager {
    public static int MainODGauge;
    public static int UpODGauge;
    public static int DownODGauge;
    public static TriggerSkillID ActionTrigger;
    public static Vector3 CurrentCameraPosition;
    public static Vector3 LineSurpriseScale;
    public static float UICameraSize;

    public static ActorData Leader;
    public static List<ActorData> PartyMember;
    public static List<ActorData> EnemyList;

    public static bool CheckpointReached;

    static CheckpointManager() {
        Reset();
    }

    /// <summary>
    /// Clears the actor data, gauges and trigger, and sets CheckpointReached back to false. The
    /// camera position, line scale and UI camera size keep their last saved values until the next
    /// save overwrites them.
    /// </summary>
    public static void Reset() {
        CheckpointReached = false;

        PartyMember = new List<ActorData>();
        EnemyList = new List<ActorData>();
        Leader = null;
        ActionTrigger = TriggerSkillID.None;
        MainODGauge = 0;
        UpODGauge = 0;
        DownODGauge = 0;
    }

    public static void SaveCheckpoint() {
        CheckpointReached = true;

        MainODGauge = BattleManager.Instance.MainODGauge;
        UpODGauge = BattleManager.Instance.UpODGauge;
        DownODGauge = BattleManager.Instance.DownODGauge;
        CurrentCameraPosition = BattleManager.Instance.CurrentCameraPosition;
        LineSurpriseScale = BattleManager.Instance.LineSurpriseVFX.transform.localScale;
        UICameraSize = BattleManager.Instance.UICamera.orthographicSize;
        ActionTrigger = BattleManager.Instance.ActionTrigger.SkillID;

        // Each actor becomes a new ActorData holding values as of this call, so later changes to
        // the live actors do not alter the checkpoint.
        Leader = new ActorData(BattleManager.Instance.AllyLeader);

        List<Actor> AllyReference = BattleManager.Instance.Allies;
        // The lists are cleared before they are filled, so saving twice replaces the snapshot
        // instead of adding to it.
        PartyMember.Clear();
        for (int i = 0; i < AllyReference.Count; i++) {
            PartyMember.Add(new ActorData(AllyReference[i]));
        }

        List<Actor> EnemyReference = BattleManager.Instance.Enemies;
        EnemyList.Clear();
        for (int i = 0; i < EnemyReference.Count; i++) {
            EnemyList.Add(new ActorData(EnemyReference[i]));
        }
    }

    public static void LoadCheckpoint() {
        BattleManager.Instance.RemoveExemplarAndEnemiyCharacters();
        
        // The sequence starts only when S.Play() is called, so LoadCheckpoint returns before any
        // actor is summoned.
        Sequence S = DOTween.Sequence();
        S.AppendCallback(() =>
        {
            BattleManager.Instance.MainODGauge = MainODGauge;
            BattleManager.Instance.UpODGauge = UpODGauge;
            BattleManager.Instance.DownODGauge = DownODGauge;
            BattleManager.Instance.ActionTrigger.SetSkill(ActionTrigger);
            BattleManager.Instance.TriggerCardGameObject.SetActive(ActionTrigger != TriggerSkillID.None);
            BattleManager.Instance.SetBreakMode(false);
            BattleManager.Instance.SetMagicJammer(false, false);
            BattleManager.Instance.CurrentAttacker = null;

            BattleManager.Instance.SummonLeaderCharacter(Leader);
            
            Debug.Log("Party member count : " + PartyMember.Count);
            for (int i = 0; i < PartyMember.Count; i++) {
                Debug.Log("summoning " + PartyMember[i].ID);
                // The saved ActorData goes in as the last argument, and the recorded health, ATB
                // value and scale are then set on the new actor.
                Actor Member = BattleManager.Instance.SummonCharacter(PartyMember[i].ID, PartyMember[i].Position, false, false, 0, PartyMember[i]);
                Member.Health = PartyMember[i].Health;
                Member.CurrentATBPercentage = 300f;
                Member.transform.localScale = new Vector3(PartyMember[i].Scale, PartyMember[i].Scale, 1);
                // Shows the buff icon count recorded at save time in the matching formation slot.
                // For actors whose count was never read, it uses the default of 0.
                BattleManager.Instance.CharacterStatus[BattleManager.Instance.GetActorFormation(PartyMember[i].ID)].ShowIcons(PartyMember[i].NumberOfBuffShown);
            }
        });
        // Allies are summoned first. The enemies follow one second later in the next callback.
        S.AppendInterval(1);
        S.AppendCallback(() =>
        {
            for (int i = 0; i < EnemyList.Count; i++) {
                Debug.Log("summoning " + EnemyList[i].ID);
                Actor Enemy = BattleManager.Instance.SummonEnemyCharacter(EnemyList[i].ID, EnemyList[i].Position, false, EnemyList[i].LevelModifier, 1.0f, string.Empty);
                Enemy.IsPositionFixed = EnemyList[i].IsPositionFixed;
                Enemy.FixedPosition = EnemyList[i].FixedPosition;
                Enemy.CurrentATBPercentage = -100f;
                Enemy.transform.localScale = new Vector3(EnemyList[i].Scale, EnemyList[i].Scale, 1);
                // Each enemy is summoned with its ATB set to -100 and its Actor component
                // disabled.
                Enemy.enabled = false;
            }

            CameraFocusOnActor.Instance.enabled = true;
            CameraFocusOnActor.Instance.ResetDelta(0.1f);
            CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, true);

            BattleManager.Instance.CurrentCameraPosition = CurrentCameraPosition;
            BattleManager.Instance.LineSurpriseVFX.transform.localScale = LineSurpriseScale;
            BattleManager.Instance.UICamera.orthographicSize = UICameraSize;
            // Starts from the restored camera position and moves the camera there over 2 seconds
            // with an OutQuad ease.
            CameraFocusOnActor.Instance.transform.DOLocalMove(BattleManager.Instance.CurrentCameraPosition, 2).SetEase(Ease.OutQuad);
        });
        S.Play();
    }
}

/// <summary>
/// Holds a copy of one actor's values. The values are read once in the constructor and stay fixed
/// after that.
/// </summary>
public class ActorData {
    public CharacterTypes ID;
    public int Health;
    public List<TraitTypes> Traits;
    public Vector3 Position;
    public float Scale;

    public float HPFactor;
    public float ATKFactor;
    public float DEFFactor;
    public float CriticalRateFactor;
    public float BlockReductionFactor;
    public float ATBRechargeRateFactor;

    public int NumberOfBuffShown;
    public int LevelModifier;

    public bool IsPositionFixed;
    public Vector3 FixedPosition;

    public ActorData(Actor data) {
        ID = data.BaseStats.CharacterType;
        Health = data.Health;
        Position = data.Position;
        // Only the x scale is stored. LoadCheckpoint applies it to both x and y, with z set to 1.
        Scale = data.transform.localScale.x;

        HPFactor = data.HPFactor;
        ATKFactor = data.ATKFactor;
        DEFFactor = data.DEFFactor;
        CriticalRateFactor = data.CriticalRateFactor;
        BlockReductionFactor = data.BlockReductionFactor;
        ATBRechargeRateFactor = data.ATBRechargeRateFactor;

        LevelModifier = data.LevelModifier;
        IsPositionFixed = data.IsPositionFixed;
        FixedPosition = data.FixedPosition;

        Traits = new List<TraitTypes>();

        foreach (KeyValuePair<TraitTypes, BehaviourTrait> T in data.Traits) {
            // Traits with a Duration of -3 are left out. Only the trait keys are kept, not their
            // behaviours.
            if (T.Value.Duration != -3f) {
                Traits.Add(T.Key);
            }
        }

        // The icon count is read only for non-enemy actors that are not Princess, PrincessNoBook
        // or Legate. For all others, NumberOfBuffShown stays 0.
        if (ID != CharacterTypes.Princess &&
            ID != CharacterTypes.PrincessNoBook &&
            ID != CharacterTypes.Legate &&
            !data.IsEnemy) {
            NumberOfBuffShown = BattleManager.Instance.CharacterStatus[BattleManager.Instance.GetActorFormation(ID)].IconCounter;
        }
    }
}
