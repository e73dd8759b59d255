using UnityEngine;

// The loading screen's animation clock: LoadingManager lets the next scene in once it has run long enough.
public static class LoadingAnimationManager
{
    private static float m_startTime;
    private static bool m_isPlaying;

    public static float AnimationTimer
    {
        get { return m_isPlaying ? Time.unscaledTime - m_startTime : 0f; }
    }

    public static void Play()
    {
        m_startTime = Time.unscaledTime;
        m_isPlaying = true;
    }

    public static void Stop()
    {
        m_isPlaying = false;
    }
}
