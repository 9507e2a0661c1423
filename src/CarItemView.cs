/*
 * A slot owns no car; the Car property reads AllCars[index] live, so any change to that entry must
 * be followed by RefreshStateByCarState. A tap hatches an egg or recalls a racing car through
 * CarGroup. A drop onto an empty slot moves the car, and a drop of an equal-level standby car
 * merges both into one car a level higher. A merge that raises MaxCarLevel opens NewCarShowUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// One parking slot. Tap: hatch an egg or call a racing car back. Drag a standby car onto another slot to move or merge it.
public class CarItemView : MonoBehaviour, IBeginDragHandler, IDropHandler, IEndDragHandler
{
    public int index;

    Text _levelText;
    Image _image;

    /// <summary>
    /// Index must lie within AllCars, which holds eight entries.
    /// </summary>
    public Car Car { get { return Main.Instance.GamePlayer.CarMgr.AllCars[index]; } }

    void Awake()
    {
        _levelText = transform.Find("Level").GetComponent<Text>();
        _image = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void RefreshStateByCarState()
    {
        var car = Car;
        // The sprite is cleared first, so empty slots, eggs and racing cars show no car image;
        // only standby cars load one.
        _image.sprite = null;
        if (car == null)
        {
            _levelText.text = "";
            return;
        }
        // Example: a racing level 3 car reads "Lv.3 racing", a standby one "Lv.3", and an egg
        // "Egg".
        _levelText.text = car.CarState == eCarState.Egg ? "Egg" : "Lv." + car.level + (car.CarState == eCarState.Racing ? " racing" : "");
        if (car.CarState == eCarState.StandBy)
            Framework.ResourcesLoadBridge.LoadSprite(Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(car.level).parkingCarImg, (sp, objs) => _image.sprite = sp);
    }

    void OnClick()
    {
        var car = Car;
        if (car == null)
            return;
        if (car.CarState == eCarState.Egg)
        {
            car.CarState = eCarState.StandBy;
            RefreshStateByCarState();
        }
        else if (car.CarState == eCarState.Racing)
            Main.Instance.CarGroup.CallBack(car, this);
    }

    // Only standby cars can be dragged.
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Clearing pointerDrag makes every drop handler given this event ignore it.
        if (Car == null || Car.CarState != eCarState.StandBy)
            eventData.pointerDrag = null;
    }

    public void OnDrop(PointerEventData eventData)
    {
        var from = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<CarItemView>() : null;
        // A slot dropped onto itself, or a source without a standby car, does nothing.
        if (!from || from == this || from.Car == null || from.Car.CarState != eCarState.StandBy)
            return;
        var player = Main.Instance.GamePlayer;
        var car = Car;
        if (car == null)
        {
            // An empty target simply receives the car; the source slot becomes empty.
            player.MoveCar(from.Car, index);
            return;
        }
        int level = car.level + 1;
        // A merge needs a standby target of the same level and a config entry for the next level.
        // Example: two level 2 cars become one level 3 car here, and the source slot is emptied.
        if (car.CarState != eCarState.StandBy || car.level != from.Car.level || Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(level) == null)
            return;
        // A new Car is built, so the merged cars' buffs and tags are not carried over.
        player.CarMgr.AllCars[index] = new Car(level, eCarState.StandBy);
        player.CarMgr.AllCars[from.index] = null;
        RefreshStateByCarState();
        from.RefreshStateByCarState();
        if (level > player.MaxCarLevel)
        {
            player.MaxCarLevel = level;
            NewCarShowUI.Create(level);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Redraws the dragged slot whether or not any drop happened.
        RefreshStateByCarState();
    }
}
