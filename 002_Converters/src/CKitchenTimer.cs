using UnityEngine;

/// <summary>
/// Counts game time up to a wait value. It waits until the first UpdateDeltaTime, counts, and is
/// done once the wait value is reached; DoOnce marks the done moment as handled, so isDone is true
/// until then.
/// </summary>
public class CKitchenTimer
{
    public enum COUNTER_STATE
    {
        WAITING,
        COUNTING,
        DONE
    }

    private float _waitSeconds;
    private float _elapsedSeconds;
    private bool _doneHandled;

    public CKitchenTimer(float seconds)
    {
        _waitSeconds = seconds;
    }

    public COUNTER_STATE CurrentState { get; private set; }

    public bool isDone
    {
        get { return CurrentState == COUNTER_STATE.DONE && !_doneHandled; }
    }

    public void OverideTimerToWaitValue(float seconds)
    {
        _waitSeconds = seconds;
    }

    public void UpdateDeltaTime()
    {
        if (CurrentState == COUNTER_STATE.DONE)
            return;

        CurrentState = COUNTER_STATE.COUNTING;
        _elapsedSeconds += Time.deltaTime;
        if (_elapsedSeconds >= _waitSeconds)
            CurrentState = COUNTER_STATE.DONE;
    }

    public void DoOnce()
    {
        _doneHandled = true;
    }

    public void Reset()
    {
        CurrentState = COUNTER_STATE.WAITING;
        _elapsedSeconds = 0f;
        _doneHandled = false;
    }
}
