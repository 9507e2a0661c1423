/*
 * Create loads the popup into DialogView, sets the level label and car image, and marks
 * GamingUIView.newCarOpen. The close button clears that flag and destroys the popup. The level
 * must exist in CarLevelInfo. The close button must start inactive for the delay to have any
 * effect, since Update only ever shows it.
 */
using UnityEngine;
using UnityEngine.UI;

// Popup for a new highest car level; its close button appears after newCarCloseBtnDelayTime.
public class NewCarShowUI : MonoBehaviour
{
    GameObject _closeButton;
    float _openTime;

    public static void Create(int level)
    {
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/NewCarShowUI", (go, objs) =>
        {
            go.transform.SetParent(Main.Instance.TopCanvas.transform.Find("DialogView"), false);
            go.transform.Find("Level").GetComponent<Text>().text = "New car Lv." + level;
            Framework.ResourcesLoadBridge.LoadSprite(Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(level).parkingCarImg, (sp, o) => go.transform.Find("CarImage").GetComponent<Image>().sprite = sp);
            Main.Instance.GamingUIView.newCarOpen = true;
        });
    }

    void Awake()
    {
        // The delay is measured from Awake, not from when the popup is filled in.
        _openTime = Time.time;
        _closeButton = transform.Find("closeButton").gameObject;
        _closeButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Main.Instance.GamingUIView.newCarOpen = false;
            Destroy(gameObject);
        });
    }

    void Update()
    {
        // Checks every frame until the button shows, re-reading the configured delay each time.
        if (!_closeButton.activeSelf && Time.time - _openTime >= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime)
            _closeButton.SetActive(true);
    }
}
