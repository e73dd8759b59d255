/// <summary>
/// Enumerates five ways of picking a target, such as front, rear or random.
/// </summary>
public enum TargetingType
{
	front,
	casting,
	lowestHealth,
	random,
	rear
}
