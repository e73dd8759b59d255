/*
 * Declares the enums for direction, disable and enable rules, and triggers. Direction and
 * DisableCondition run from -1 to 1, so Toggle and DoNotDisable are zero, the default.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1, 
		Toggle, 
		Forward
	}
	public enum DisableCondition
	{
		DisableAfterReverse = -1, 
		DoNotDisable, 
		DisableAfterForward
	}
	public enum EnableCondition
	{
		DoNothing, 
		EnableThenPlay, 
		IgnoreDisabledState
	}
	
	public enum Trigger
	{
		OnClick, 
		OnHover, 
		OnPress, 
		OnHoverTrue, 
		OnHoverFalse, 
		OnPressTrue, 
		OnPressFalse, 
		OnActivate, 
		OnActivateTrue, 
		OnActivateFalse, 
		OnDoubleClick, 
		OnSelect, 
		OnSelectTrue, 
		OnSelectFalse}
	
}
