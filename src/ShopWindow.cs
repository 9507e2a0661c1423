/*
 * Create queues the window's opening on QueueActionManager; that action loads the prefab, records
 * it on GamingUIView and sets shopWindowOpen. The close button clears that flag, destroys the
 * window and calls Next so the next queued action runs. The construction tab's first item raises
 * PortLevel and opens GetView with an hour of ship income.
 */
using UnityEngine;
using UnityEngine.UI;

// Shop window, opened through the queue; tab 1 is construction, where the port is built up.
public class ShopWindow : MonoBehaviour
{
    public int curSelectIndex;

    Text _label;

    public static void Create(Transform parent)
    {
        QueueActionManager.AddAction("ShopWindow", () =>
        {
            Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/ShopWindow", (go, objs) =>
            {
                go.transform.SetParent(parent, false);
                Main.Instance.GamingUIView.ShopWindow = go.GetComponent<ShopWindow>();
                Main.Instance.GamingUIView.shopWindowOpen = true;
            });
        });
    }

    void Awake()
    {
        var content = transform.Find("Content");
        var scrollView = content.Find("ConstructionScrollView").gameObject;
        var buyBtn = content.Find("ConstructionScrollView/Viewport/Content").GetChild(0).Find("BuyBtn");
        _label = buyBtn.Find("Label").GetComponent<Text>();
        content.Find("constructionBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            curSelectIndex = 1;
            scrollView.SetActive(true);
        });
        buyBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            var player = Main.Instance.GamePlayer;
            player.PortLevel++;
            RefreshLabel();
            // This is an hour of all ships' income: 5 per second gives 5 * 3600 = 18000.
            GetView.Create(QueueType.Normal, GetShowType.TimeHour, player.GetAllShipMoneyPerSec() * 3600);
        });
        content.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Main.Instance.GamingUIView.shopWindowOpen = false;
            Destroy(gameObject);
            // Without Next the queue stays busy, and later AddAction calls never run.
            QueueActionManager.Next();
        });
        RefreshLabel();
    }

    void RefreshLabel()
    {
        // Shows the level the next purchase reaches: PortLevel 3 shows 'Port Lv.4'.
        _label.text = "Port Lv." + (Main.Instance.GamePlayer.PortLevel + 1);
    }
}
