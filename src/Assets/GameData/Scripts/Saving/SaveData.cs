/*
 * Defines the serializable records for saved progress. ClearData keeps one static Instance whose
 * lists build up unlocks across clears. UpdateClearData merges the current GeneralDataManager
 * lists and the cleared version into that Instance. SaveData stores it as base64 BinaryFormatter
 * bytes under the ClearData key in PlayerPrefs and through SteamSave, and LoadData restores it,
 * preferring the SteamSave copy. If LoadData has not run first, UpdateClearData starts from an
 * empty instance and the next SaveData replaces whatever was stored.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class CharacterSaveData {
  public CharacterTypes CharacterID;
	
  public int OrderModifier;
  public int ChaosModifier;

  public CharacterSaveData() {
  }

  /// <summary>
  /// Both modifiers start at zero for a newly tracked character.
  /// </summary>
  public CharacterSaveData(CharacterTypes type) {
    CharacterID = type;
    OrderModifier = 0;
    ChaosModifier = 0;
  }
}

[Serializable]
public class SideStorySaveData {
  [EnumOrder(typeof(SideStoryCardType))]
  public SideStoryCardType SideStoryID;

  public int sideStoryProgression = 0;

  public SideStorySaveData() {
  }

  public SideStorySaveData(SideStoryCardType sideStoryType) {
    SideStoryID = sideStoryType;
    sideStoryProgression = 0;
  }
}

[Serializable]
public class SideStoryEvolution {
  [EnumOrder(typeof(SideStoryCardType))]
  public SideStoryCardType SideStoryID;

  public int evolutionTrigger = 0;

  [EnumOrder(typeof(StageID))]
  public StageID StageToEvolve;

  [EnumOrder(typeof(StageID))]
  public StageID StageToRemove;

  public SideStoryEvolution() {
  }

  /// <summary>
  /// StageToEvolve and StageToRemove are not set here and keep their enum defaults.
  /// </summary>
  public SideStoryEvolution(SideStoryCardType sideStoryType) {
    SideStoryID = sideStoryType;
    evolutionTrigger = 0;
  }
}

[Serializable]
public class ClearData {
  /// <summary>
  /// Null until UpdateClearData or a successful LoadData assigns it.
  /// </summary>
  public static ClearData Instance;

  public List<SkillID> UnlockedDeathblow;
  public List<SkillID> UnlockedSpell;
  public List<string> UnlockedCardID;
  public List<CharacterTypes> UnlockedCharacter;
  public List<string> UnlockedBackstoryID;
  public List<GameVersion> ClearedVersion;

  public ClearData() {

  }

  public static void UpdateClearData(GameVersion version) {
    if (Instance == null) {
      Instance = new ClearData();
    }

    // Unlocked Deathblow
    if (Instance.UnlockedDeathblow == null) {
      // The first merge copies the source list, so later changes to GeneralDataManager's list do
      // not reach this one.
      Instance.UnlockedDeathblow = new List<SkillID>(GeneralDataManager.Instance.UnlockedDeathblow);
    }
    else {
      // Later merges append only missing items, keeping order and never removing anything; e.g.
      // saved [A, B] merged with [B, C] gives [A, B, C].
      List<SkillID> UDB = GeneralDataManager.Instance.UnlockedDeathblow;
      for (int i = 0; i < UDB.Count; i++) {
        if (!Instance.UnlockedDeathblow.Contains(UDB[i])) {
          Instance.UnlockedDeathblow.Add(UDB[i]);
        }
      }
    }

    // Unlocked Spell
    if (Instance.UnlockedSpell == null) {
      Instance.UnlockedSpell = new List<SkillID>(GeneralDataManager.Instance.UnlockedSpell);
    }
    else {
      List<SkillID> US = GeneralDataManager.Instance.UnlockedSpell;
      for (int i = 0; i < US.Count; i++) {
        if (!Instance.UnlockedSpell.Contains(US[i])) {
          Instance.UnlockedSpell.Add(US[i]);
        }
      }
    }

    // Unlocked Cards;
    if (Instance.UnlockedCardID == null) {
      Instance.UnlockedCardID = new List<string>(GeneralDataManager.Instance.UnlockedCardID);
    }
    else {
      List<string> UC = GeneralDataManager.Instance.UnlockedCardID;
      for (int i = 0; i < UC.Count; i++) {
        if (!Instance.UnlockedCardID.Contains(UC[i])) {
          Instance.UnlockedCardID.Add(UC[i]);
        }
      }
    }

    // Unlocked Characters;
    if (Instance.UnlockedCharacter == null) {
      Instance.UnlockedCharacter = new List<CharacterTypes>(GeneralDataManager.Instance.UnlockedCharacter);
    }
    else {
      List<CharacterTypes> UCH = GeneralDataManager.Instance.UnlockedCharacter;
      for (int i = 0; i < UCH.Count; i++) {
        if (!Instance.UnlockedCharacter.Contains(UCH[i])) {
          Instance.UnlockedCharacter.Add(UCH[i]);
        }
      }
    }

    // Unlocked Backstory;
    if (Instance.UnlockedBackstoryID == null) {
      Instance.UnlockedBackstoryID = new List<string>(GeneralDataManager.Instance.UnlockedBackstoryID);
    }
    else {
      List<string> SSS = GeneralDataManager.Instance.UnlockedBackstoryID;
      for (int i = 0; i < SSS.Count; i++) {
        if (!Instance.UnlockedBackstoryID.Contains(SSS[i])) {
          Instance.UnlockedBackstoryID.Add(SSS[i]);
        }
      }
    }

    // Cleared Version.
    if (Instance.ClearedVersion == null) {
      // A version is recorded at most once, however many times it is cleared.
      Instance.ClearedVersion = new List<GameVersion>();
      Instance.ClearedVersion.Add(version);
    }
    else {
      if (!Instance.ClearedVersion.Contains(version)) {
        Instance.ClearedVersion.Add(version);
      }
    }
  }

  public static void SaveData() {
    Debug.Log("Save clear data");

    BinaryFormatter bf = new BinaryFormatter();

    MemoryStream memoryStream = new MemoryStream();
    bf.Serialize(memoryStream, Instance);
    memoryStream.Close();

    // The bytes are base64-encoded because PlayerPrefs holds strings, and the same string goes to
    // both stores.
    string s = Convert.ToBase64String(memoryStream.ToArray());
    PlayerPrefs.SetString("ClearData", s);
    PlayerPrefs.Save();

    Debug.Log("Clear data saved " + PlayerPrefs.GetString("ClearData"));

    SteamSave.WriteSave("ClearData", s);
  }

  public static void LoadData() {
    Debug.Log("Load clear data");

    string byteString = string.Empty;
    bool succeed = SteamSave.LoadSave("ClearData", ref byteString);

    Debug.Log("Byte string: " + byteString);

    // A SteamSave copy overwrites the local one, so the PlayerPrefs read below sees whichever copy
    // was written last.
    if (succeed) {
      PlayerPrefs.SetString("ClearData", byteString);
      PlayerPrefs.Save();
    }

    if (PlayerPrefs.HasKey("ClearData")) {
      Debug.Log("Deserializing instance");

      BinaryFormatter bf = new BinaryFormatter();
      bf.Binder = new ClearDataBinder();

      // Malformed base64 or a rejected type throws out of LoadData, and Instance keeps its
      // previous value because it is assigned only after Deserialize returns.
      byte[] bytes = Convert.FromBase64String((string)PlayerPrefs.GetString("ClearData"));
      MemoryStream memoryStream = new MemoryStream(bytes);

      Instance = (ClearData)bf.Deserialize(memoryStream);
      memoryStream.Close();
    }
    else {
      Debug.Log("No clear data found");
    }
  }

  // Only lets the types that make up clear data be read back.
  sealed class ClearDataBinder : SerializationBinder {
    /// <summary>
    /// string covers the card and backstory ID lists, and types such as CharacterSaveData are
    /// refused.
    /// </summary>
    static readonly Type[] allowedTypes = {
      typeof(ClearData), typeof(SkillID), typeof(CharacterTypes), typeof(GameVersion), typeof(string)
    };

    public override Type BindToType(string assemblyName, string typeName) {
      // Resolves the assembly-qualified name recorded in the stream; an unresolvable name yields
      // null and is rejected like a disallowed type.
      Type type = Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !IsAllowed(type)) {
        throw new SerializationException("Unexpected type in clear data: " + typeName);
      }
      return type;
    }

    /// <summary>
    /// Arrays and List&lt;&gt; are checked by their element type, recursively, so
    /// List&lt;SkillID&gt; and SkillID[] pass while a list of any other type fails.
    /// </summary>
    static bool IsAllowed(Type type) {
      if (type.IsArray) {
        return IsAllowed(type.GetElementType());
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
        return IsAllowed(type.GetGenericArguments()[0]);
      }
      return Array.IndexOf(allowedTypes, type) >= 0;
    }
  }
}
