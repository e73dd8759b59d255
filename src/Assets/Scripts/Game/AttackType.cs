/// <summary>
/// Hit categories; Actor plays "hit_" plus the lowercased name for each non-None value.
/// </summary>
public enum AttackType
{
    None,
    Slashing,
    Piercing,
    Crushing,
    Magic
}
