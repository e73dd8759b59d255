// The deathblow ranks by BattleManager.SuperAttackHitRequirement: "+" at 6 hits, "++" at 7.
public enum SuperAttackStatus
{
    _3_3_1 = 6,
    _3_3_2 = 7
}
