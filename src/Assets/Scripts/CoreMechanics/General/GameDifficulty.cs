/// <summary>
/// Difficulty modes; SteamAchievements checks OneLifeMode before unlocking its one-life
/// achievement.
/// </summary>
public enum GameDifficulty { Normal, NewGamePlus, OneLifeMode }
