/*
 * Holds the state of a repeating countdown that TimerUtil.ProcessCycles drives each frame. m_time
 * counts down from m_frequency, and the cycle either loops or ends according to m_currentLoop and
 * m_maxLoop. Start, tick, loop and end are passed to optional callbacks, each skipped when null.
 */
using System;

public class Cycle
{
    public float m_frequency;
    public float m_time;
    public int m_maxLoop;
    public int m_currentLoop;
    public float m_timeScale;

    private CycleStateChangedCallback m_CycleStartedCallback;
    private CycleTickedCallback m_CycleTickedCallback;
    private CyclePerformedCallback m_CycleLoopedCallback;
    private CycleStateChangedCallback m_CycleEndedCallback;

    /// <summary>
    /// Stop and Resume only switch the time scale between 0 and 1, and a scale of 0 keeps
    /// ProcessCycles from lowering m_time or ticking.
    /// </summary>
    public bool Stopped => m_timeScale.Equals(0);
    
    public Cycle(float frequency, int loop, CycleStateChangedCallback CycleStartedCallback,
        CycleTickedCallback CycleTickedCallback, CyclePerformedCallback CycleLoopedCallback, CycleStateChangedCallback CycleEndedCallback)
    {
        m_frequency = frequency;
        m_maxLoop = loop;
        m_time = frequency;
        m_CycleStartedCallback = CycleStartedCallback;
        m_CycleTickedCallback = CycleTickedCallback;
        m_CycleLoopedCallback = CycleLoopedCallback;
        m_CycleEndedCallback = CycleEndedCallback;
        // Loops count from 1; with loop = 3 the cycle loops at 1→2 and 2→3, then ends after its
        // third countdown.
        m_currentLoop = 1;
        m_timeScale = 1;
        // The start callback runs inside the constructor, before TimerUtil.CreateCycle has added
        // the cycle to its list.
        OnCycleStarted();
    }

    public void Stop()
    {
        m_timeScale = 0;
    }
    
    public void Resume()
    {
        m_timeScale = 1;
    }
    
    /// <summary>
    /// Refills the countdown to the full frequency before the loop callback sees the new loop
    /// number.
    /// </summary>
    public void Loop()
    {
        m_time = m_frequency;
        ++m_currentLoop;
        OnCycleLooped();
    }

    public void Tick()
    {
        OnCycleTicked();
    }

    public void End()
    {
        OnCycleEnded();
    }

    private void OnCycleStarted()
    {
        if (m_CycleStartedCallback != null)
            m_CycleStartedCallback();
    }

    public void OnCycleTicked()
    {
        if (m_CycleTickedCallback != null)
            m_CycleTickedCallback(m_time, m_frequency);
    }

    private void OnCycleLooped()
    {
        if (m_CycleLoopedCallback != null)
            m_CycleLoopedCallback(m_currentLoop);
    }

    private void OnCycleEnded()
    {
        if (m_CycleEndedCallback != null)
            m_CycleEndedCallback();
    }
}
