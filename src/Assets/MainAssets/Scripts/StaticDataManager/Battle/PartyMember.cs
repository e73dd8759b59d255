/*
 * Serializable description of one party slot: character type, level modifier, an optional fixed
 * position, scaling (default 1) and starting animation.
 */
using UnityEngine;

[System.Serializable]
public class PartyMember
{
    [EnumOrder(typeof(CharacterTypes))]
    public CharacterTypes MemberType;
    public int LevelModifier;
    public bool IsPositionFixed;
    public Vector3 FixedPosition = Vector3.zero;
    public float Scaling = 1.0f;
    public string StartingAnimation = string.Empty;
}
