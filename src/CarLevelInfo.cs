/*
 * Config asset of per-level car data; an unknown level gives null.
 */
using System;
using UnityEngine;

public class CarLevelInfo : ScriptableObject
{
    public CarLevelInfoItem[] items;

    public CarLevelInfoItem GetCarDataByLevel(int level)
    {
        return Array.Find(items, item => item.level == level);
    }
}
