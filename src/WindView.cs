/*
 * Shows the gem price of a speed-up from GameParamConfig. Buying subtracts the gems, adds a
 * GlobalRushBuff, sets Main's doubleSpeed flag and closes the window. A player short of gems gets
 * CrystalShopView instead, and this window stays open.
 */
using UnityEngine;
using UnityEngine.UI;

// Speed-up window: pay gems to race at double speed for a while.
public class WindView : MonoBehaviour
{
    public Button rubyBtn;

    public static void Create(Transform parent)
    {
        // Opened directly, not through QueueActionManager, and its close button never calls Next.
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/WindView", (go, objs) =>
        {
            go.transform.SetParent(parent, false);
            Main.Instance.GamingUIView.windView = go.GetComponent<WindView>();
        });
    }

    void Awake()
    {
        rubyBtn = transform.Find("rubyBtn").GetComponent<Button>();
        rubyBtn.transform.Find("Text").GetComponent<Text>().text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().speedUpGemCost.ToString();
        rubyBtn.onClick.AddListener(OnRubyClick);
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
    }

    void OnRubyClick()
    {
        var main = Main.Instance;
        // The cost is read again at click time rather than taken from the label set in Awake.
        int cost = main.ConfigMgr.GetConfig<GameParamConfig>().speedUpGemCost;
        if (main.GamePlayer.Gem < cost)
        {
            CrystalShopView.Create(main.TopCanvas.transform);
            return;
        }
        main.GamePlayer.Gem -= cost;
        main.AddGlobalBuff(new GlobalRushBuff());
        main.doubleSpeed = true;
        Destroy(gameObject);
    }
}
