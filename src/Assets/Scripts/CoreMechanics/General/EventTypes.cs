/// <summary>
/// Three event kinds, with Cards as the default zero value.
/// </summary>
public enum EventTypes
{
    Cards,
    Battle,
    EventBattle
}
