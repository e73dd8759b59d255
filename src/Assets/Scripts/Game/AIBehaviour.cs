using UnityEngine;

// Base of the enemies' AI: a state the actor ticks each frame (Actor.AI.State), set by each subclass to its BehaviourUpdate.
public class AIBehaviour : BehaviourState
{
    // Below this roll the action is a plain Attack, below the next a Combo, from there on the given action.
    private const int ATTACK_BAND = 20;
    private const int COMBO_BAND = 40;

    /// <summary>
    /// Set once the behaviour has acted; subclasses clear it to allow the next action.
    /// </summary>
    public bool Decision;
    /// <summary>
    /// Actor.GetDamage raises this each time this actor's attack is perfect-blocked.
    /// </summary>
    public int PerfectBlocked;

    public AIBehaviour(Actor actor) : base(actor)
    {
    }

    // A roll in [min, max) mapped onto Attack, Combo or the given action, as Actor.RandomizeAttack picks its attacks.
    protected StateTypes GetRandomAction(int min, int max, StateTypes action)
    {
        int value = Random.Range(min, max);
        // E.g. with (0, 100): 0–19 Attack, 20–39 Combo, 40–99 the action. With min at 40 or more,
        // only the action comes back.
        if (value < ATTACK_BAND)
        {
            return StateTypes.Attack;
        }
        else if (value < COMBO_BAND)
        {
            return StateTypes.Combo;
        }
        return action;
    }
}
