/// <summary>
/// Serializable character categories, with None as the default zero value.
/// </summary>
[System.Serializable]
public enum CharacterCategory
{
    None,
    Humanoid,
    Beast,
    Enchanted

}
