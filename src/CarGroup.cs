/*
 * Tracks which cars race. A drop moves a standby car into CarMgr.RacingCars and adds its view, and
 * CallBack reverses both. Each path re-lays out the views, redraws the slot and fires
 * OnCarSpeedChange, so the income bar refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// The track: a standby car dropped on it starts racing and gets a RacingCarView.
public class CarGroup : MonoBehaviour, IDropHandler
{
    List<RacingCarView> _views = new List<RacingCarView>();

    public void OnDrop(PointerEventData eventData)
    {
        // Ignores drops whose source is not a CarItemView or whose car is empty, an egg or already
        // racing.
        var slot = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<CarItemView>() : null;
        var car = slot ? slot.Car : null;
        if (car == null || car.CarState != eCarState.StandBy)
            return;
        car.CarState = eCarState.Racing;
        Main.Instance.GamePlayer.CarMgr.RacingCars.Add(car);
        _views.Add(RacingCarView.Create(car, transform));
        Layout();
        slot.RefreshStateByCarState();
        RefreshCarsSpeedTail();
        Main.Instance.GamePlayer.OnCarSpeedChange();
    }

    public void CallBack(Car car, CarItemView slot)
    {
        car.CarState = eCarState.StandBy;
        Main.Instance.GamePlayer.CarMgr.RacingCars.Remove(car);
        var view = GetRacingCarView(car);
        _views.Remove(view);
        Destroy(view.gameObject);
        Layout();
        slot.RefreshStateByCarState();
        Main.Instance.GamePlayer.OnCarSpeedChange();
    }

    void Layout()
    {
        // Stacks the views 100 units apart, downward from y=350 in list order: the third view
        // (i=2) sits at y=150.
        for (int i = 0; i < _views.Count; i++)
            _views[i].transform.localPosition = new Vector3(0, 350 - 100 * i, 0);
    }

    public RacingCarView GetRacingCarView(Car car)
    {
        return _views.Find(v => v.car == car);
    }

    public void RefreshCarsSpeedTail()
    {
        var info = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>();
        foreach (var view in _views)
            view.SpeedTail.SetActive(view.car.CarSpeed > info.GetCarDataByLevel(view.car.level).baseSpeed);
    }
}
