/*
 * Serializable record of an int price and an int count of hours.
 */
using System;

[Serializable]
public class TimeProp
{
    public int price;
    public int hours;
}
