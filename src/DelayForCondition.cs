using System;

/// <summary>
/// Ready whenever the given predicate returns true; it is re-evaluated on every poll.
/// </summary>
public class DelayForCondition : DelayAction
{
    Func<bool> _condition;

    public DelayForCondition(Func<bool> condition, Action action) : base(action) { _condition = condition; }

    public override bool IsReady() { return _condition(); }
}
