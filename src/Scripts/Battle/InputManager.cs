using System;
using System.Collections.Generic;
using UnityEngine;

// The game's actions on keyboard keys and pad buttons (Unity's Input.GetKey/GetKeyDown/GetKeyUp):
//   CONFIRM  = Return / JoystickButton0      CANCEL    = Escape / JoystickButton1
//   PAUSE    = P / JoystickButton7           UP, DOWN, LEFT, RIGHT = the arrow keys
//   ANALOGUP, ANALOGDOWN, ANALOGLEFT, ANALOGRIGHT = W, S, A, D
//   ACTION_1 (triangle) = I / JoystickButton3    ACTION_2 (circle) = L / JoystickButton1
//   ACTION_3 (cross)    = K / JoystickButton0    ACTION_4 (square) = J / JoystickButton2
//   BLOCK    = Space / JoystickButton4       SKILL     = O / JoystickButton5
//   SWITCH_CCW = Q / JoystickButton8         SWITCH_CW = E / JoystickButton9
//   Title confirm: CONFIRM_KEYBOARD = Return, CONFIRM_XBOX = JoystickButton0, CONFIRM_JOYPAD = JoystickButton1
public static class InputManager
{
    private static readonly Dictionary<string, KeyCode[]> m_keys = new Dictionary<string, KeyCode[]>
    {
        { InputAction.CONFIRM, new[] { KeyCode.Return, KeyCode.JoystickButton0 } },
        { InputAction.CANCEL, new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
        { InputAction.PAUSE, new[] { KeyCode.P, KeyCode.JoystickButton7 } },
        { "UP", new[] { KeyCode.UpArrow } },
        { "DOWN", new[] { KeyCode.DownArrow } },
        { "LEFT", new[] { KeyCode.LeftArrow } },
        { "RIGHT", new[] { KeyCode.RightArrow } },
        { "ANALOGUP", new[] { KeyCode.W } },
        { "ANALOGDOWN", new[] { KeyCode.S } },
        { "ANALOGLEFT", new[] { KeyCode.A } },
        { "ANALOGRIGHT", new[] { KeyCode.D } },
        { InputAction.ACTION_1, new[] { KeyCode.I, KeyCode.JoystickButton3 } },
        { InputAction.ACTION_2, new[] { KeyCode.L, KeyCode.JoystickButton1 } },
        { InputAction.ACTION_3, new[] { KeyCode.K, KeyCode.JoystickButton0 } },
        { InputAction.ACTION_4, new[] { KeyCode.J, KeyCode.JoystickButton2 } },
        { "BLOCK", new[] { KeyCode.Space, KeyCode.JoystickButton4 } },
        { "SKILL", new[] { KeyCode.O, KeyCode.JoystickButton5 } },
        { "SWITCH_CCW", new[] { KeyCode.Q, KeyCode.JoystickButton8 } },
        { "SWITCH_CW", new[] { KeyCode.E, KeyCode.JoystickButton9 } },
        { ConstantVariables.ConfirmButtonKeyboard, new[] { KeyCode.Return } },
        { ConstantVariables.ConfirmButtonXbox, new[] { KeyCode.JoystickButton0 } },
        { ConstantVariables.ConfirmButtonJoypad, new[] { KeyCode.JoystickButton1 } },
    };

    // Sprite of the button shown for an action (cards, event prompts), by control style.
    public static Dictionary<string, string> ButtonSpriteNames = new Dictionary<string, string>();

    public static void Initialize()
    {
        InputAction.CONFIRM_JUSTPRESSED = false;
        InputAction.CANCEL_JUSTPRESSED = false;
        InputAction.PAUSE_JUSTPRESSED = false;
        InputAction.ACTION_1_JUSTPRESSED = false;
        InputAction.ACTION_2_JUSTPRESSED = false;
        InputAction.ACTION_3_JUSTPRESSED = false;
        InputAction.ACTION_4_JUSTPRESSED = false;

        bool keyboard = LoadingManager.Instance.IsKeyboardControl;
        ButtonSpriteNames[InputAction.ACTION_1] = keyboard ? "Key_" + m_keys[InputAction.ACTION_1][0] : "Button_Triangle";
        ButtonSpriteNames[InputAction.ACTION_2] = keyboard ? "Key_" + m_keys[InputAction.ACTION_2][0] : "Button_Circle";
        ButtonSpriteNames[InputAction.ACTION_3] = keyboard ? "Key_" + m_keys[InputAction.ACTION_3][0] : "Button_Cross";
        ButtonSpriteNames[InputAction.ACTION_4] = keyboard ? "Key_" + m_keys[InputAction.ACTION_4][0] : "Button_Square";
    }

    public static bool GetKey(string action)
    {
        return Any(action, Input.GetKey);
    }

    public static bool GetKeyDown(string action)
    {
        return Any(action, Input.GetKeyDown);
    }

    public static bool GetKeyUp(string action)
    {
        return Any(action, Input.GetKeyUp);
    }

    private static bool Any(string action, Func<KeyCode, bool> test)
    {
        KeyCode[] keys;
        return m_keys.TryGetValue(action, out keys) && Array.Exists(keys, key => test(key));
    }
}

// The action names and the "pressed, not yet released" flags the upgrade event keeps.
public static class InputAction
{
    public const string CONFIRM = "CONFIRM";
    public const string CANCEL = "CANCEL";
    public const string PAUSE = "PAUSE";
    public const string ACTION_1 = "ACTION_1";
    public const string ACTION_2 = "ACTION_2";
    public const string ACTION_3 = "ACTION_3";
    public const string ACTION_4 = "ACTION_4";

    public static bool CONFIRM_JUSTPRESSED;
    public static bool CANCEL_JUSTPRESSED;
    public static bool PAUSE_JUSTPRESSED;
    public static bool ACTION_1_JUSTPRESSED;
    public static bool ACTION_2_JUSTPRESSED;
    public static bool ACTION_3_JUSTPRESSED;
    public static bool ACTION_4_JUSTPRESSED;
}
