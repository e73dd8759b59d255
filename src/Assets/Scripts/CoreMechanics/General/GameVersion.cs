/// <summary>
/// Game versions, Princess or Legate, with None as the default zero.
/// </summary>
public enum GameVersion { None, Princess, Legate }
