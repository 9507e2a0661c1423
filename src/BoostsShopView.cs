/*
 * Shows a shop window of time props that trade gems for an instant payout of ship income.
 * CreateBoostsShopView queues the window, loads its prefab and hands the callbacks to Setup. Setup
 * builds one row per configured time prop from a hidden template child. A buy either opens the
 * crystal shop when gems fall short, or deducts the price, shows the reward view and closes the
 * window. Closing by button or by purchase ends in OnDestroy, which runs the close callback and
 * advances the action queue.
 */
using System;

using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// 购买道具界面View
/// </summary>
public class BoostsShopView : MonoBehaviour
{
    /// <summary>
    /// Runs through QueueActionManager, so the window opens only when its queued action is reached.
    /// SetParent with false keeps the prefab's own local layout under the parent, and a
    /// BoostsShopView is added if the object lacks one before Setup wires the callbacks. If loading
    /// yields no object, Setup never runs.
    /// </summary>
    static public void CreateBoostsShopView(Transform parent, Action<int> OnBuyCallBack = null, Action OnCloseWindow = null)
    {
        QueueActionManager.AddAction("ShopWindowView", () =>
        {
            Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/TimePropShopUI/TimePropShopUI", (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(parent, false);
                    var view = prefab.GetComponent<BoostsShopView>();
                    if (!view)
                    {
                        view = prefab.gameObject.AddComponent<BoostsShopView>();
                    }

                    view.Setup(OnBuyCallBack, OnCloseWindow);
                }
            });
        });

    }

    /// <summary>
    /// Set only at the end of Setup. OnDestroy checks it, so a view destroyed before Setup finished
    /// neither calls the close callback nor advances the queue.
    /// </summary>
    bool _isInit;

    Button closeBtn;

    GameObject itemPrefab;

    //按钮功能列表
    Action _onClose;
    Action<int> _onBuy;

    /// <summary>
    /// Row titles, descriptions and icon names are read with the same loop counter as
    /// gpConfig.timeProps, so entry i describes time prop i.
    /// </summary>
    string[] proptitles = new string[] { "4 Hours\ntime wrap", "1 Day\ntime wrap", "2 Days\ntime wrap" };
    string[] descs = new string[] { "Get 4 hours worth of profit instantly", "Get 1 day worth of profit instantly", "Get 2 days worth of profit instantly" };
    string[] iconPaths = new string[] { "time1", "time2", "time3" };
    void Awake()
    {
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        itemPrefab = transform.Find("TimePropItem").gameObject;
    }

    void OnEnable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged += _onLanguageChanged;

        // The mask is turned on through a delayed action that waits until MaskUIManager exists, so
        // enabling the view before the mask manager is created still shows the mask once it
        // appears.
        DelayActionManager.Instance.AddDelayAction(new DelayForCondition(() => MaskUIManager.HasInstance, () =>
        {
            MaskUIManager.Instance.EnableMask();
        }));
    }

    void OnDisable()
    {
        Main.Instance.GamePlayer.OnLanguageTagChanged -= _onLanguageChanged;

        if (MaskUIManager.HasInstance)
        {
            MaskUIManager.Instance.DisableMask();
        }
    }

    private void OnDestroy()
    {
        if (_isInit)
        {
            if (_onClose != null)
                _onClose();
            QueueActionManager.Next();
        }
    }

    /// <summary>
    /// Looks up the time prop by the row's index. With too few gems the crystal shop opens and the
    /// window stays. Otherwise the price is deducted and the payout is income per second × hours ×
    /// 3600; for example, 5 per second for 4 hours gives 72000. The payout is shown as a day reward
    /// above 24 hours and as an hour reward up to and including 24.
    /// </summary>
    void OnBuyItem(int index)
    {
        var gpConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        TimeProp tp = gpConfig.timeProps[index];

        if (Main.Instance.GamePlayer.Gem < tp.price)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            Main.Instance.GamePlayer.Gem -= tp.price;
            if (tp.hours > 24)
            {
                GetView.Create(QueueType.Normal, GetShowType.TimeDay, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * tp.hours * 3600);
            }
            else
            {
                GetView.Create(QueueType.Normal, GetShowType.TimeHour, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * tp.hours * 3600);
            }
            // Destroy is deferred to the end of the frame, so the buy callback below still runs,
            // and OnDestroy then fires the close callback as well.
            Destroy(gameObject);

            if (_onBuy != null)
                _onBuy(index);
        }

    }

    public void Setup(Action<int> onBuy = null, Action onClose = null)
    {
        _onClose = onClose;
        _onBuy = onBuy;

        closeBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });


        //添加按钮
        var gpConfig = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>();
        Debug.Log("config += " + gpConfig);
        for (int i = 0; i < gpConfig.timeProps.Length; i++)
        {
            GameObject obj = GameObject.Instantiate(itemPrefab);
            obj.SetActive(true);
            obj.transform.SetParent(transform);

            Transform itemTrans = obj.transform;
            // Rows are stacked 459 units apart from y = 294 downward: row 0 at 294, row 1 at -165,
            // row 2 at -624.
            itemTrans.localScale = Vector3.one;
            (itemTrans as RectTransform).anchoredPosition = new Vector2(2, 294 - i * 459);
            //time
            itemTrans.Find("proptitle").GetComponent<Text>().text = proptitles[i];
            //time desc
            itemTrans.Find("desc2").GetComponent<Text>().text = descs[i];
            //coin
            itemTrans.Find("goldNum").GetComponent<Text>().text = MoneyUnit.MoneyToStr(Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * 3600 * gpConfig.timeProps[i].hours);
            //diamond
            itemTrans.Find("diamondPrice").GetComponent<Text>().text = MoneyUnit.MoneyToStr(gpConfig.timeProps[i].price);
            //icon
            string iconPath = "Textures/TimeGoods@" + iconPaths[i];
            // The icon arrives asynchronously. The lambda captures this row's itemTrans, and the
            // sprite is applied at its native size only if it loaded.
            Framework.ResourcesLoadBridge.LoadSprite(iconPath, (sp, others) =>
            {
                if (sp)
                {
                    itemTrans.Find("propIcon").GetComponent<Image>().sprite = sp;
                    itemTrans.Find("propIcon").GetComponent<Image>().SetNativeSize();
                }
            });
            //button
            int index = i;
            // index is a per-iteration copy of i, so each button passes its own row index rather
            // than the loop's final value.
            itemTrans.Find("BuyBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnBuyItem(index);
            });
        }

        // Called once after the rows are built, and again on each language change while the view
        // is enabled, through the OnEnable subscription.
        _onLanguageChanged();

        _isInit = true;
    }

    void _onLanguageChanged()
    {
    }
}
