/*
 * A lazily created plain singleton. It puts a new car into the first empty slot of AllCars, raises
 * MaxCarLevel when the level is higher, and redraws that slot. It returns null and changes nothing
 * when all eight slots are full.
 */
using System;

public class GiftManager
{
    static GiftManager _instance;
    public static GiftManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GiftManager();
            return _instance;
        }
    }

    public Car CreateGiftByLevel(int level, eCarState state)
    {
        var player = Main.Instance.GamePlayer;
        int i = Array.IndexOf(player.CarMgr.AllCars, null);
        if (i < 0)
            return null;
        var car = new Car(level, state);
        player.CarMgr.AllCars[i] = car;
        player.MaxCarLevel = Math.Max(player.MaxCarLevel, level);
        // The slot is redrawn only when the grid has a view for that index.
        var view = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(i);
        if (view)
            view.RefreshStateByCarState();
        return car;
    }
}
