using System;
using UnityEngine;

/// <summary>
/// Ready once Time.time reaches the creation time plus the given seconds.
/// </summary>
public class DelayBySeconds : DelayAction
{
    float _endTime;

    public DelayBySeconds(float seconds, Action action) : base(action) { _endTime = Time.time + seconds; }

    public override bool IsReady() { return Time.time >= _endTime; }
}
