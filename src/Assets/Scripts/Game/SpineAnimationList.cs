/*
 * Holds the Spine animation names a character can play, one string per action, each picked in the
 * Unity inspector through the Spine [SpineAnimation] attribute. Battle states and skills read
 * these fields and pass the string to the actor's animation calls. For example, the attack states
 * read Attack, the block state reads Block and BlockRecover, and each skill reads one of Skill1,
 * Skill2 or Skill3.
 */
using UnityEngine;

public class SpineAnimationList : MonoBehaviour
{
    [SpineAnimation]
    public string Run;
    [SpineAnimation]
    public string Idle;
    [SpineAnimation]
    public string IdleScene;
    [SpineAnimation]
    public string IdleToSideStepFront;
    [SpineAnimation]
    public string SideStepFront;
    [SpineAnimation]
    public string SideStepFrontToIdle;
    [SpineAnimation]
    public string IdleToSideStepBack;
    [SpineAnimation]
    public string SideStepBack;
    [SpineAnimation]
    public string SideStepBackToIdle;
    [SpineAnimation]
    public string AttackWindup;
    [SpineAnimation]
    public string Attack;
    [SpineAnimation]
    public string Combo;
    [SpineAnimation]
    public string Finisher;
    [SpineAnimation]
    public string Flinch;
    [SpineAnimation]
    public string Break;
    [SpineAnimation]
    public string Block;
    [SpineAnimation]
    public string PerfectBlock;
    [SpineAnimation]
    public string BlockRecover;
    [SpineAnimation]
    public string SkillCast;
    /// <summary>
    /// Each skill class reads one of these three slots, so different skills can play the same clip
    /// on one character.
    /// </summary>
    [SpineAnimation]
    public string Skill1;
    [SpineAnimation]
    public string Skill2;
    [SpineAnimation]
    public string Skill3;
    [SpineAnimation]
    public string Counter;
    [SpineAnimation]
    public string Link;
    [SpineAnimation]
    public string Die;
    [SpineAnimation]
    public string Victory;
}
