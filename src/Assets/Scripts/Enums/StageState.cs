/// <summary>
/// Lists six stage states: running, three battle phases and two event phases.
/// </summary>
public enum StageState
{
	Running,
	EnteringBattle,
	EngageBattle,
	EndingBattle,
	EnteringEvent,
	EventDialogue
}
