using System;

// A countdown that fires its action when the interval runs out; with autoStart it starts over, else it stops.
public class RGTimer
{
    private bool m_autoStart;
    private bool m_isRunning;

    /// <summary>
    /// Not running until Start is called, and TimeRemaining stays 0 until then.
    /// </summary>
    public RGTimer(float timeInterval, Action fireAction, bool autoStart = true)
    {
        TimeInterval = timeInterval;
        FireAction = fireAction;
        m_autoStart = autoStart;
    }

    public float TimeInterval { get; set; }
    public float TimeRemaining { get; private set; }
    public Action FireAction { get; private set; }

    public void Start()
    {
        TimeRemaining = TimeInterval;
        m_isRunning = true;
    }

    public void Stop()
    {
        TimeRemaining = 0f;
        m_isRunning = false;
    }

    // Fires once the time remaining reaches the threshold.
    public void Update(float deltaTime, float threshold = 0f)
    {
        if (!m_isRunning)
        {
            return;
        }

        // Overshoot is dropped, because Start resets to the full interval. Example: a 1 s interval
        // with 0.3 s frames fires at 1.2 s and again at 2.4 s.
        TimeRemaining -= deltaTime;
        if (TimeRemaining > threshold)
        {
            return;
        }

        // Stopping before the call lets the action restart the timer itself. The autoStart check
        // then sees it running and leaves it alone.
        Stop();
        FireAction.Call();
        // The action may have set a new interval or started the timer again itself
        if (m_autoStart && !m_isRunning)
        {
            Start();
        }
    }
}
