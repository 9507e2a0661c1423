/*
 * Defines a timed global buff with start, per-tick, finish and removal hooks, plus a plain
 * serializable record for saving it. Subclasses override the virtual hooks. The base tick runs the
 * effect delegate, then counts Survive down by the tick's delta and marks the buff Dead at or
 * below zero. GetSaveData copies name, survive time, visibility, dead flag and the runtime type's
 * name into BuffSaveData, and RecoverFromSaveData copies the first four back.
 */
using System;

using UnityEngine;

using Framework;

/// <summary>
/// typeName records which subclass produced the data; RecoverFromSaveData does not read it.
/// </summary>
[Serializable]
public class BuffSaveData
{
    public bool dead = false;
    public string typeName;

    public string name = "Buff";
    public float survive = 1.0f;
    public bool enable = true;
}

public class GlobalBuffComponent
{
    //buff是否已经死亡
    public bool Dead = false;

    //buff开启触发事件
    public Action OnBuffStart;
    //buff生效触发事件
    public Action OnBuffEffect;
    //buff消失触发事件
    public Action OnBuffFinish;

    //buff移除触发事件
    public Action OnBuffRemoved;

    //Buff名称
    public string Name = "Buff";
    /// <summary>
    /// 单位：秒，0代表无效
    /// </summary>
    public float Survive = 1.0f;
    //是否可见
    public bool Enable = true;

    public GlobalBuffComponent() { }

    //虚函数 buff开启触发事件
    public virtual void m_OnBuffStart()
    {
        if (OnBuffStart != null)
            OnBuffStart();
    }

    //虚函数 buff生效触发事件
    public virtual void m_DoBuffEffect(float deltaTime)
    {
        if (Dead)
            return;

        if (OnBuffEffect != null)
            OnBuffEffect();

        verifySurvive(deltaTime);
    }

    protected void verifySurvive(float deltaTime)
    {
        Survive -= deltaTime; if (Survive <= 0)
        {
            Dead = true;
        }
    }

    //虚函数 buff消失触发事件
    public virtual void m_OnBuffFinish()
    {
        if (OnBuffFinish != null)
            OnBuffFinish();
    }

    //虚函数 buff移除触发事件
    public virtual void m_OnBuffRemoved()
    {
        if (OnBuffRemoved != null)
            OnBuffRemoved();
    }

    public virtual float GetSurvive()
    {
        return Survive;
    }

    //虚函数 模拟buff生效
    public virtual void SimulateOnBuff()
    {

    }

    public virtual void SimulateFinishBuff()
    {
    }

    /// <summary>
    /// 生成BUFF的BUFF数据
    /// </summary>
    /// <returns></returns>
    public BuffSaveData GetSaveData()
    {
        return new BuffSaveData()
        {
            name = this.Name,
            survive = this.Survive,
            enable = this.Enable,
            dead = this.Dead,
            typeName = this.GetType().Name
        };
    }
    /// <summary>
    /// 根据buff数据进行还原
    /// </summary>
    /// <param name="data"></param>
    public void RecoverFromSaveData(BuffSaveData data)
    {
        this.Name = data.name;
        this.Survive = data.survive;
        this.Enable = data.enable;
        this.Dead = data.dead;
    }
}
