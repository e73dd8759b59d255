/*
 * Four quality levels, implicitly 0 to 3, so High is the default.
 */
namespace BloomProNS
{
	public enum EffectsQuality
	{
		High, 
		Normal, 
		Fast, 
		Fastest
	}
}
