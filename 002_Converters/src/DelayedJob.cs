using System;

/// <summary>
/// An action that runs once its delay (seconds of game time) has counted down.
/// </summary>
public class DelayedJob
{
    public float Delay;
    public Action MethodToCall;
}
