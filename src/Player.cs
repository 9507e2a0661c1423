/*
 * Player-wide state: currencies, levels, the eight-slot CarMgr and two change callbacks. Both
 * callbacks start as empty delegates, so they can be invoked without null checks. Income per
 * second sums, over the racing cars, each level's money scaled by CarSpeed over baseSpeed and by
 * GetMoneyRatio, then multiplies the sum by IncomeMultiple.
 */
using System;

public class Player
{
    public enum LanguageTagEnum { ZH, EN, ESP, FRA, GER, JPN, KOR, POR, RUS, TW, ID, ITA, MAS, THA, VIE }

    public int Gem;
    public double Money;
    public int DHB;
    public int PortLevel;
    public int MaxCarLevel;
    public int Bottle;
    public float IncomeMultiple = 1;
    public CarMgr CarMgr = new CarMgr();

    public Action OnLanguageTagChanged = delegate { };
    public Action OnCarSpeedChange = delegate { };

    LanguageTagEnum _languageTag = LanguageTagEnum.EN;
    public LanguageTagEnum LanguageTag
    {
        get { return _languageTag; }
        set
        {
            _languageTag = value;
            // Fires on every assignment, even when the value is unchanged.
            OnLanguageTagChanged();
        }
    }

    public int StandByCarNum
    {
        get
        {
            int n = 0;
            foreach (var car in CarMgr.AllCars)
                if (car != null && car.CarState == eCarState.StandBy)
                    n++;
            return n;
        }
    }

    // Swaps when the target slot is taken; both slot views are redrawn.
    public void MoveCar(Car car, int index)
    {
        int from = Array.IndexOf(CarMgr.AllCars, car);
        // Nothing happens when the car is not in a slot or is already at the target index.
        if (from < 0 || from == index)
            return;
        CarMgr.AllCars[from] = CarMgr.AllCars[index];
        CarMgr.AllCars[index] = car;
        // Without a live HUD only the data changes.
        if (Main.Instance && Main.Instance.GamingUIView)
        {
            foreach (int i in new[] { from, index })
            {
                var view = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(i);
                if (view)
                    view.RefreshStateByCarState();
            }
        }
    }

    public double GetCurMoneyPerSec()
    {
        var info = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>();
        double sum = 0;
        foreach (var car in CarMgr.RacingCars)
        {
            var data = info.GetCarDataByLevel(car.level);
            // Example: money 10, CarSpeed 6 and baseSpeed 3 at ratio 1 give 20 per second; with
            // IncomeMultiple 2 the result is 40. Each racing car's level must exist in the config.
            sum += data.money * car.CarSpeed / data.baseSpeed * car.GetMoneyRatio;
        }
        return sum * IncomeMultiple;
    }

    public double GetAllShipMoneyPerSec()
    {
        var info = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>();
        double sum = 0;
        foreach (var car in CarMgr.AllCars)
            if (car != null && car.CarState != eCarState.Egg)
                sum += info.GetCarDataByLevel(car.level).money;
        return sum;
    }
}
