/*
 * Front-targeted tutorial projectile. On hit it fully restores magic and shows a yellow text over
 * the struck actor. The text key depends on two things: whether the target is the ally leader, and
 * whether keyboard control is on.
 */
using DG.Tweening;
using UnityEngine;
using Coffee.UIEffects;
using TMPro;
using UnityEngine.UI;

public class Magictutorial01 : Projectile
{
    private string Magic_Tutorial01Message1;
    private string Magic_Tutorial01Message2;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 3f;
    }



    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1f;
        KnockbackModifier = 100f;
        IsBlast = false;
        // This reads m_enemyToDamage after base.SetValue has run. For the ally leader it overrides
        // the modifier of 1 set just above with 0.
        if (m_enemyToDamage == BattleManager.Instance.AllyLeader)
        {
            MotionModifier = 0f;
        }

        OnHit = delegate()
        {
            // Magic is restored on every hit, before the text branch and whoever the target is.
            BattleManager.Instance.FullMagicRestore();
            // There are four outcomes. For the leader, keyboard control shows the keyboard revive
            // hint and other input shows Tutorial01Message1. For any other actor, keyboard control
            // shows the keyboard magic hint and other input shows Tutorial01Message2.
            if (m_enemyToDamage == BattleManager.Instance.AllyLeader)
            {
                if (LoadingManager.Instance.IsKeyboardControl)
                {
                    m_enemyToDamage.sb.ShowText("g_Magic_KeyboardReviveMagicTutorial", Color.yellow);
                }
                else
                {
                    m_enemyToDamage.sb.ShowText("g_Magic_Tutorial01Message1", Color.yellow);
                }
            }
            else
            {
                if (LoadingManager.Instance.IsKeyboardControl)
                {
                    m_enemyToDamage.sb.ShowText("g_Magic_KeyboardMagicTutorial", Color.yellow);
                }
                else
                {
                    m_enemyToDamage.sb.ShowText("g_Magic_Tutorial01Message2", Color.yellow);
                }
            }
        };

    }
}
