using UnityEngine;

// The events' prefabs: dialogue popup, portraits, tutorial popup, cards, event prompts, notifications.
public static class EventPrefabs
{
    public static void Register()
    {
    }
}
