/*
 * A lazily created singleton that polls queued DelayActions every Update. Each ready action is
 * removed before it runs, so it never runs twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayActionManager : MonoBehaviour
{
    static DelayActionManager _instance;
    public static DelayActionManager Instance
    {
        get
        {
            if (!_instance)
                _instance = new GameObject("DelayActionManager").AddComponent<DelayActionManager>();
            return _instance;
        }
    }

    List<DelayAction> _actions = new List<DelayAction>();

    public void AddDelayAction(DelayAction action)
    {
        _actions.Add(action);
    }

    void Update()
    {
        // Iterating a copy lets a running action queue new ones; those are first checked on the
        // next Update.
        foreach (var action in _actions.ToArray())
        {
            if (!action.IsReady())
                continue;
            _actions.Remove(action);
            action.Execute();
        }
    }
}
