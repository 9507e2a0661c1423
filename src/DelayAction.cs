/*
 * Base for deferred callbacks: subclasses decide readiness, and Execute skips a null action.
 */
using System;

public abstract class DelayAction
{
    Action _action;

    protected DelayAction(Action action) { _action = action; }

    public abstract bool IsReady();

    public void Execute()
    {
        if (_action != null)
            _action();
    }
}
