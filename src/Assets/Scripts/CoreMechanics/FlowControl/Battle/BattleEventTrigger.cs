/// <summary>
/// Battle moments that can trigger an event, with None as the zero default.
/// </summary>
public enum BattleEventTrigger { None, BattleStart, BattleEnd, BossDefeated, ProceedToNextEvent }
