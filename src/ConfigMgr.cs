/*
 * Indexes loaded config assets by their exact runtime type. GetConfig returns null when no asset
 * of that type was loaded, and a subclass is not found under its base type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfigMgr
{
    Dictionary<Type, ScriptableObject> _configs = new Dictionary<Type, ScriptableObject>();

    public void init(UnityEngine.Object[] objs)
    {
        foreach (var obj in objs)
        {
            var config = obj as ScriptableObject;
            if (config != null)
                _configs[config.GetType()] = config;
        }
    }

    public T GetConfig<T>() where T : ScriptableObject
    {
        ScriptableObject config;
        return _configs.TryGetValue(typeof(T), out config) ? (T)config : null;
    }
}
