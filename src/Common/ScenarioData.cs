/// <summary>
/// Names 33 scene action kinds; values are implicit, from AddActor at 0 through CharacterUnlock at
/// 32, so inserting or reordering a member renumbers every member after it.
/// </summary>
public enum SceneActionType
{
    AddActor,
    FocusActor,
    RemoveActor,
    MoveActor,

    FlipActor,

    SetPose,

    Say,

    HideBox,

    ChangeBGM,
    BGMFadeOut,
    BGMFadeIn,

    GotoLine,
    Fork,
    Choice,

    End,

    Delay,

    ChangeBG,

    Buff,

    PlaySFX,
    PlayVoice,

    UnlockDecree,

    SetAnimation,

    UpdateMorale,

    Emote,

    SetItem,
    EnableActor,
    DisableActor,

    CinematicKill,

    PlayStageBGM,

    PlayVFX,

    Revive,
    ExemplarKill,
    CharacterUnlock,
}
