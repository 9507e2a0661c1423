/*
 * Runs one action at once if none is running, otherwise holds it in a list: AddAction appends it,
 * AddFirstAndExe puts it at the front. Next clears the busy flag and starts the front entry.
 */
using System;
using System.Collections.Generic;

// Runs one window at a time: the running one calls Next() when it closes.
public static class QueueActionManager
{
    static List<KeyValuePair<string, Action>> _queue = new List<KeyValuePair<string, Action>>();
    static bool _running;

    public static void AddAction(string name, Action action)
    {
        if (!_running)
            Run(action);
        else
            _queue.Add(new KeyValuePair<string, Action>(name, action));
    }

    public static void AddFirstAndExe(string name, Action action)
    {
        if (!_running)
            Run(action);
        else
            _queue.Insert(0, new KeyValuePair<string, Action>(name, action));
    }

    public static void Next()
    {
        _running = false;
        if (_queue.Count == 0)
            return;
        var next = _queue[0];
        _queue.RemoveAt(0);
        Run(next.Value);
    }

    static void Run(Action action)
    {
        // The flag is set before the call, so any AddAction made inside the action is queued
        // rather than run nested.
        _running = true;
        action();
    }
}
