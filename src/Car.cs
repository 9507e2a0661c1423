/*
 * Holds one car's level, state, speed, income ratio and buffs. The constructor reads baseSpeed for
 * the level from CarLevelInfo, so configs must be loaded and the level must exist there.
 */
using System.Collections.Generic;

public class Car
{
    public int level;
    public float CarSpeed;
    public eCarState CarState;
    public float GetMoneyRatio = 1;
    public List<BuffComponent> Buffs = new List<BuffComponent>();

    HashSet<string> _globalBuffTags = new HashSet<string>();

    public Car(int level, eCarState state)
    {
        this.level = level;
        CarState = state;
        CarSpeed = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(level).baseSpeed;
    }

    public void AddGlobalBuffTag(string tag) { _globalBuffTags.Add(tag); }

    public void RemoveGlobalBuffTag(string tag) { _globalBuffTags.Remove(tag); }

    public bool VerifyGlobalBuffTag(string tag) { return _globalBuffTags.Contains(tag); }

    public void AddBuff(BuffComponent buff)
    {
        // The start hook runs before the buff joins Buffs, so Main only ever ticks buffs that have
        // started.
        buff.m_OnBuffStart();
        Buffs.Add(buff);
    }
}
