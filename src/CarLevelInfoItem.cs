/*
 * One serializable config row: a level's image path, base speed and income.
 */
using System;

[Serializable]
public class CarLevelInfoItem
{
    public int level;
    public string parkingCarImg;
    public float baseSpeed;
    public double money;
}
