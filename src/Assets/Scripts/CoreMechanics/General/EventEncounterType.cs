/// <summary>
/// Event encounter kinds, with Empty as the default zero value.
/// </summary>
public enum EventEncounterType
{
    Empty,
    AddMelee,
    AddRanged,
    LevelUp,
    RestoreMorale,
    Battle
}
