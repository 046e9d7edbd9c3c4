using System;
using UnityEngine;

/// <summary>
/// A call waiting in the Scheduler.
/// </summary>
public class SchedulerTask
{
    public readonly MonoBehaviour owner;
    public readonly Action method;
    public readonly float time;

    public SchedulerTask(MonoBehaviour owner, Action method, float time)
    {
        this.owner = owner;
        this.method = method;
        this.time = time;
    }
}
