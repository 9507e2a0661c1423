using System;
using UnityEngine;

/// <summary>
/// Records the frame of creation and becomes ready on any later frame.
/// </summary>
public class DelayToNextFrame : DelayAction
{
    int _frame = Time.frameCount;

    public DelayToNextFrame(Action action) : base(action) { }

    public override bool IsReady() { return Time.frameCount > _frame; }
}
