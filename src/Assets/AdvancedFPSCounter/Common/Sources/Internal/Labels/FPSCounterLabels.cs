/*
 * Byte-backed enum of six screen anchor positions, with UpperLeft set explicitly to zero.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte
	{
		UpperLeft = 0, 
		UpperRight, 
		LowerLeft, 
		LowerRight, 
		UpperCenter, 
		LowerCenter
	}
}
