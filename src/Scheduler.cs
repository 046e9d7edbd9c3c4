using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs calls after a delay, on behalf of an owner; a call whose owner was destroyed or disabled
/// meanwhile is dropped.
/// </summary>
public class Scheduler : SingletonMonoBehaviour<Scheduler>
{
    private readonly List<SchedulerTask> tasks = new List<SchedulerTask>();

    public SchedulerTask CallMethodWithDelay(MonoBehaviour owner, Action method, float delay)
    {
        SchedulerTask task = new SchedulerTask(owner, method, Time.time + delay);
        tasks.Add(task);
        return task;
    }

    void Update()
    {
        foreach (SchedulerTask task in tasks.ToArray())
        {
            if (Time.time < task.time)
            {
                continue;
            }
            tasks.Remove(task);
            if (task.owner != null && task.owner.isActiveAndEnabled)
            {
                task.method();
            }
        }
    }
}
