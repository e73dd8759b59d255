// Scene names and the title's confirm buttons (InputManager action names).
public static class ConstantVariables
{
    /// <summary>
    /// These strings are passed to the scene loader, so they must equal the scene names exactly.
    /// </summary>
    public const string SceneName_CharacterSelectionScene = "CharacterSelectionScene";
    public const string SceneName_MainMenuScene = "MainMenuScene";
    public const string SceneName_MainMenuScenePC = "MainMenuScenePC";

    public const string ConfirmButtonKeyboard = "CONFIRM_KEYBOARD";
    public const string ConfirmButtonXbox = "CONFIRM_XBOX";
    public const string ConfirmButtonJoypad = "CONFIRM_JOYPAD";
}

// STORY equals GameVersion.None: no story is chosen yet.
public enum DataVersion
{
    STORY
}
