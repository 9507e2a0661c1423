/*
 * Builds a car's button from the RacingCarView prefab and labels it with the car's level. It loads
 * the sprite that CarLevelInfo names for that level. Clicks add a LocalRushBuff to the car, and
 * ShowSpeedTail reveals the SpeedTail child found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// A car on the track; a tap gives it a short rush.
public class RacingCarView : MonoBehaviour
{
    public Car car;
    public GameObject SpeedTail;

    public static RacingCarView Create(Car car, Transform parent)
    {
        RacingCarView view = null;
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/RacingCarView", (go, objs) =>
        {
            go.transform.SetParent(parent, false);
            view = go.GetComponent<RacingCarView>();
            view.car = car;
            go.transform.Find("Level").GetComponent<Text>().text = "Lv." + car.level;
            Framework.ResourcesLoadBridge.LoadSprite(Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(car.level).parkingCarImg, (sp, o) => go.GetComponent<Image>().sprite = sp);
        });
        // view is already set here only because LoadPrefab runs its callback before returning.
        return view;
    }

    void Awake()
    {
        SpeedTail = transform.Find("SpeedTail").gameObject;
        // car is read at click time, so it may still be unset when Awake runs.
        GetComponent<Button>().onClick.AddListener(() => car.AddBuff(new LocalRushBuff()));
    }

    public void ShowSpeedTail()
    {
        SpeedTail.SetActive(true);
    }
}
