/// <summary>
/// Names two condition kinds: having a character, or having a spell equipped.
/// </summary>
public enum UpgradeCheckConditionType
{
	HasCharacter,
	HasSpellEquipped
}
