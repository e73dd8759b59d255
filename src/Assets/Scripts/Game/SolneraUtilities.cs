using UnityEngine;

public static class SolneraUtilities
{
    private const float DEFENSE_SCALE = 100f;        // a defence of this much halves the damage of its kind
    private const float NORMAL_BLOCK_MODIFIER = 0.5f;
    private const float CRITICAL_MODIFIER = 1.5f;
    private const float CRITICAL_RATE_UP = 25f;      // Focused, Sharpshooter (percent points)
    private const float TRAIT_UP = 1.5f;             // Charged attacker, Startled defender
    private const float TRAIT_DOWN = 0.5f;           // Weak attacker, Aegis/Shield defender
    private const float CHAIN_INCREMENT = 0.01f;     // per troop hit on an enemy
    private const float MAGIC_BOOST = 0.1f;          // per stack of BattleManager.magicBoost on the leader's hits

    // The damage of one hit of the attacker (an actor or its projectile) on the defender; sets the defender's
    // BlockModifier and LastDamageReceivedModifier, raises OnCritical and grows the troops' chain.
    public static int CalculateDamage(Actor defender, BaseActor attacker, float specialModifier, bool critical)
    {
        // An attacker that is not an Actor must be a Projectile, otherwise the cast throws. The
        // firing actor supplies the deathblow rank and the leader check.
        Actor source = attacker as Actor;
        if (source == null)
        {
            source = ((Projectile)attacker).Actor;
        }

        // This overwrites the defender's block state, so it stays cleared beyond this hit.
        if (attacker.Traits.ContainsKey(TraitTypes.Unblockable))
        {
            defender.BlockState = Actor.BlockStates.None;
        }

        if (defender.BlockState == Actor.BlockStates.Perfect)
        {
            defender.BlockModifier = 0f;
        }
        else if (defender.BlockState == Actor.BlockStates.Normal)
        {
            defender.BlockModifier = NORMAL_BLOCK_MODIFIER;
        }
        else
        {
            defender.BlockModifier = 1f;
        }

        // Each kind of damage against its defence (none when the defender is Defenseless); nether damage ignores defence
        bool defenseless = defender.Traits.ContainsKey(TraitTypes.Defenseless);
        // Example: 50 slashing against defence 100 gives 25, and against defence 0 gives 50.
        // Negative defence counts as 0.
        float damage = Defended(attacker.SlashingDamage, defenseless ? 0 : defender.SlashingDefense)
            + Defended(attacker.PiercingDamage, defenseless ? 0 : defender.PiercingDefense)
            + Defended(attacker.CrushingDamage, defenseless ? 0 : defender.CrushingDefense)
            + attacker.NetherDamage;

        damage *= attacker.BuffModifier * specialModifier * source.DeathblowRankModifier;

        if (attacker.Traits.ContainsKey(TraitTypes.Charged)) damage *= TRAIT_UP;
        if (attacker.Traits.ContainsKey(TraitTypes.Weak)) damage *= TRAIT_DOWN;
        if (defender.Traits.ContainsKey(TraitTypes.Aegis)) damage *= TRAIT_DOWN;
        if (defender.Traits.ContainsKey(TraitTypes.Shield)) damage *= TRAIT_DOWN;
        if (defender.Traits.ContainsKey(TraitTypes.Startled)) damage *= TRAIT_UP;

        BattleManager battle = BattleManager.Instance;
        if (!attacker.IsEnemy && defender.IsEnemy)
        {
            // Only ally-on-enemy hits use the chain. The modifier is read before it grows by 0.01,
            // and it grows even if the hit is then blocked or reduced to zero.
            damage *= battle.ChainModifier;
            battle.ChainModifier += CHAIN_INCREMENT;
        }
        if (source == battle.AllyLeader)
        {
            // Example: magicBoost 3 multiplies the leader's damage by 1.3.
            damage *= 1f + MAGIC_BOOST * battle.magicBoost;
        }

        // ReductionModifier is clamped to 0..1, so 1 or more cancels the damage. A perfect block
        // also gives zero.
        damage *= (1f - Mathf.Clamp01(defender.ReductionModifier)) * defender.BlockModifier;

        float criticalRate = attacker.CriticalRate;
        if (attacker.Traits.ContainsKey(TraitTypes.Focused)) criticalRate += CRITICAL_RATE_UP;
        if (attacker.Traits.ContainsKey(TraitTypes.Sharpshooter)) criticalRate += CRITICAL_RATE_UP;

        // Reset on every hit, so a non-critical hit reports 1.
        defender.LastDamageReceivedModifier = 1f;
        // The crit rate is in percent points, so 100 or more always crits. A caller-forced
        // critical or Fierce skips the roll.
        if (critical || attacker.Traits.ContainsKey(TraitTypes.Fierce) || Random.Range(0f, 100f) < criticalRate)
        {
            damage *= CRITICAL_MODIFIER;
            defender.LastDamageReceivedModifier = CRITICAL_MODIFIER;
            defender.OnCritical.Call();
        }

        // Floored and never below zero.
        return Mathf.Max(0, Mathf.FloorToInt(damage));
    }

    private static float Defended(int damage, int defense)
    {
        return damage * DEFENSE_SCALE / (DEFENSE_SCALE + Mathf.Max(0, defense));
    }
}
