/*
 * Eight parking slots, null when empty, plus the racing cars; an out-of-range lookup gives null.
 */
using System.Collections.Generic;

public class CarMgr
{
    public Car[] AllCars = new Car[8];
    public List<Car> RacingCars = new List<Car>();

    public Car GetCarByIndex(int i)
    {
        return i >= 0 && i < AllCars.Length ? AllCars[i] : null;
    }
}
