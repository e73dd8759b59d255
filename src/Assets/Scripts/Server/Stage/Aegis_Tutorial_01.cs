/*
 * Shows tutorial text on the struck target when it is hit normally. The text key depends on the
 * input mode and on a random roll made once in SetValue. Reflecting the projectile replaces the
 * hit handler, so its next hit sets the target's health to zero with sounds, a nebula effect and a
 * broken text.
 */
using UnityEngine;

public class AegisTutorial01 : Projectile 
{
    string TutorialMessage1;
    string TutorialMessage1Vita;
    string TutorialMessage2;
    string TutorialMessage2Vita;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 5.0f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1.0f;
        KnockbackModifier = 100.0f;
        IsBlast = true;
        // Drawn once per SetValue and captured by the closure. Range(0, 10) yields 0–9, so 6–9
        // (four in ten) picks message 1 and 0–5 picks message 2.
        int randnum = UnityEngine.Random.Range(0, 10);
        OnHit = delegate ()
        {
            if (LoadingManager.Instance.IsKeyboardControl)
            {
                if (randnum > 5)
                {
                    m_enemyToDamage.sb.ShowText("g_Aegis_KeyboardTutorialMessage1", Color.yellow, 1.0f);
                }
                else
                {
                    m_enemyToDamage.sb.ShowText("g_Aegis_KeyboardTutorialMessage2", Color.yellow, 1.0f);
                }
            }
            else
            {
                if (randnum > 5)
                {
                    m_enemyToDamage.sb.ShowText("g_Aegis_TutorialMessage1Vita", Color.yellow, 1.0f);
                }
                else
                {
                    m_enemyToDamage.sb.ShowText("g_Aegis_TutorialMessage2Vita", Color.yellow, 1.0f);
                }
            }

        };
    }
    public override void Reflect(Actor perfectBlockActor)
    {
        base.Reflect(perfectBlockActor);
        MotionModifier = 99.0f;
        // Overwrites the handler from SetValue, so a reflected projectile shows no tutorial text.
        OnHit = delegate ()
        {
            AudioController.Play("hit_dark");
            AudioController.Play("nebula");

            BattleManager.Instance.NebulaEffect(m_enemyToDamage, true);
            m_enemyToDamage.Health = 0;
            m_enemyToDamage.sb.ShowText("h_broken", Color.yellow, 1.0f);
        };
    }
}
