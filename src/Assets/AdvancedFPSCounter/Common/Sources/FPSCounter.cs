/*
 * Byte-backed enums for FPS severity levels and the counter's operation modes.
 */
namespace CodeStage.AdvancedFPSCounter
{
	public enum FPSLevel : byte
	{
		Normal, 
		Warning, 
		Critical
	}
	public enum OperationMode : byte
	{
		Disabled, 
		Background, 
		Normal
	}
}
