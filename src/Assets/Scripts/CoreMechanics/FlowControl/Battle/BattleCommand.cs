/// <summary>
/// Battle flow commands: stage start and end, boss outcomes, game over, tutorial and others.
/// </summary>
public enum BattleCommand { None, ProceedToEndBattle, EndBattle, StartStage, EndStage, GameOver, EndStageWithoutBoss, KillBoss, 
                            BossRetreat, IntroBattleScene, EndStageWithoutVictoryPose, Tutorial, SoulDevour }
