using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from any thread on the main thread, in the next Update.
/// </summary>
public class UnityMainThread : MonoBehaviour
{
    private static readonly Queue<Action> jobs = new Queue<Action>();

    public static void Execute(Action action)
    {
        lock (jobs)
        {
            jobs.Enqueue(action);
        }
    }

    private void Update()
    {
        while (true)
        {
            Action action;
            lock (jobs)
            {
                if (jobs.Count == 0)
                {
                    break;
                }
                action = jobs.Dequeue();
            }
            action();
        }
    }
}

/// <summary>
/// Hands an action to the main thread.
/// </summary>
public static class Dispatcher
{
    public static void Run(Action action)
    {
        UnityMainThread.Execute(action);
    }
}
