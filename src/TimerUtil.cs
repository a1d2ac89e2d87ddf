/*
 * Scene singleton that runs Cycles and Delays in Update and one-shot actions in LateUpdate. The
 * static API goes through _instance, so a TimerUtil must have run Awake first. Each list is walked
 * from the end so the current item can be removed mid-loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerUtil : MonoBehaviour
{
    private static TimerUtil _instance;
    
    private IList<Cycle> m_cycles;
    private IList<Delay> m_delays;
    private IList<Action> m_late;

    private void Awake()
    {
        // The most recently awakened TimerUtil serves every static call.
        _instance = this;
        
        m_cycles = new List<Cycle>();
        m_delays = new List<Delay>();
        m_late = new List<Action>();
    }

    private void Update()
    {
        ProcessCycles();
        ProcessDelays();
    }

    private void LateUpdate()
    {
        ProcessLate();
    }

    private void ProcessCycles()
    {
        for (int i = m_cycles.Count - 1; i > -1; --i)
        {
            Cycle cycle = m_cycles[i];
            // A stopped cycle has scale 0 and does not count down.
            cycle.m_time -= Time.deltaTime * cycle.m_timeScale;
            // On expiry, time is clamped to 0 and ticked once more. Then the cycle ends if its
            // last loop is done, or refills otherwise. With frequency 1 and loop 2: tick and loop
            // at 1 s, tick and end at 2 s.
            if (cycle.m_time <= 0)
            {
                cycle.m_time = 0;
                cycle.Tick();
                if (cycle.m_currentLoop >= cycle.m_maxLoop)
                    RemoveCycle(cycle);
                else
                    cycle.Loop();
            }
            else
            {
                if(!cycle.Stopped)
                    cycle.Tick();
            }
        }
    }

    private void ProcessDelays()
    {
        for (int i = m_delays.Count - 1; i >= 0; --i)
        {
            Delay delay = m_delays[i];
            // Tick runs every frame, including the last, where m_tx may exceed the duration.
            delay.m_tx += Time.deltaTime * delay.m_ts;
            delay.Tick();
            // A delay flagged by RemoveDelay is dropped without its callback, since End already
            // ran there.
            if (delay.m_tx >= delay.m_duration || delay.m_removeNext)
            {
                if (!delay.m_removeNext)
                    delay.End(true);
                
                m_delays.Remove(delay);
            }
        }
    }

    private void ProcessLate()
    {
        // An action queued while this loop runs is appended past the current index, so it runs
        // next frame; queued actions run newest first.
        for (int i = m_late.Count - 1; i >= 0; i--)
        {
            m_late[i]();
            m_late.RemoveAt(i);
        }
    }

    /// <summary>
    /// Actions queued during Update run in that same frame's LateUpdate.
    /// </summary>
    public static void InLateUpdate(Action Callback)
    {
        _instance.m_late.Add(Callback);
    }
    
    public static Delay CreateDelay(float time, Action Callback)
    {
        return _instance.CreateDelay(time, Callback, null);
    }
    
    public Delay CreateDelay(float time, Action Callback, Action<float> TickCallback)
    {
        Delay delay = new Delay(time, Callback, TickCallback);
        m_delays.Add(delay);
        return delay;
    }
    
    public static Cycle CreateCycle(float frequency, int loop, CycleStateChangedCallback CycleStarted, CycleTickedCallback CycleTicked, CyclePerformedCallback CycleLooped, CycleStateChangedCallback CycleEnded)
    {
        Cycle cycle = new Cycle(frequency, loop, CycleStarted, CycleTicked, CycleLooped, CycleEnded);
        _instance.m_cycles.Add(cycle);
        return cycle;
    }
    
    public static void RemoveCycle(Cycle cycle)
    {
        _instance._RemoveCycle(cycle);
    }
    
    /// <summary>
    /// End runs even when the cycle is no longer listed.
    /// </summary>
    private void _RemoveCycle(Cycle cycle)
    {
        cycle.End();
        if (m_cycles.Contains(cycle))
            m_cycles.Remove(cycle);
    }
    
    public static void RemoveDelay(Delay delay, bool withCallback = true)
    {
        _instance._RemoveDelay(delay, withCallback);
    }
    
    /// <summary>
    /// A null delay is ignored. End runs at once whether or not the delay is listed, while removal
    /// waits for the next ProcessDelays through m_removeNext.
    /// </summary>
    private void _RemoveDelay(Delay delay, bool withCallback)
    {
        if(delay == null)
            return;
        
        delay.End(withCallback);
        
        if (m_delays.Contains(delay))
        {
            delay.m_removeNext = true;
        }   
    }

    /// <summary>
    /// Removes without running any end callback.
    /// </summary>
    public void SilentRemoveCycle(Cycle cycle)
    {
        m_cycles.Remove(cycle);
    }
    
    public void SilentRemoveDelay(Delay delay)
    {
        m_delays.Remove(delay);
    }
}
