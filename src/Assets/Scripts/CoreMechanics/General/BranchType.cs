/// <summary>
/// Kinds of condition a branch can test: stage clears, scenes played, alignment comparisons.
/// </summary>
public enum BranchType { StageClear, ScenePlayed, AlignmentGreaterThan, AlignmentLessThan, CurrentAlignment }
