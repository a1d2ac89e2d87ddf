/*
 * Holds the state of a one-shot timer run by TimerUtil: m_tx gathers frame time scaled by m_ts (1
 * running, 0 paused) until it reaches m_duration, and m_removeNext asks TimerUtil to drop it on
 * the next pass.
 */
using System;

public class Delay
{
    public float m_duration;
    public float m_ts;
    public float m_tx;
    public bool m_removeNext;

    private Action<float> m_tickedCallback;
    private Action m_callback;

    public Delay(float duration, Action Callback, Action<float> TickedCallback)
    {
        m_duration = duration;
        m_callback = Callback;
        m_tickedCallback = TickedCallback;
        m_removeNext = false;
        m_ts = 1f;
    }

    /// <summary>
    /// Only runs the completion callback, and only when asked; it does not remove the delay.
    /// </summary>
    public void End(bool withCallback)
    {
        if (withCallback && m_callback != null)
            m_callback();
    }

    public void Pause()
    {
        m_ts = 0;
    }
    
    public void Resume()
    {
        m_ts = 1;
    }

    public void Tick()
    {
        if (m_tickedCallback != null)
            m_tickedCallback(m_tx);
    }
}
