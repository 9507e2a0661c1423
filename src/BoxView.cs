/*
 * Runs a prize wheel that opens a box for gems or, when the SDK is present, for a watched ad.
 * CreateBoxView queues the window, loads its prefab from the GameInfo path and calls Setup. Setup
 * finds the wheel, buttons and six reward labels, wires the clicks, enables the mask and lifts the
 * top bar, and Start then fills the labels. A spin draws a weighted result from 1 to 6, Update
 * rotates the wheel along an AnimationCurve for the curve's duration, and TurntableFinish shows
 * the matching reward and closes the window. Both closing paths clear boxWindowOpen, disable the
 * mask, call the close callback, advance the action queue and return the top bar.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class BoxView : MonoBehaviour
{
    /// <summary>
    /// boxWindowOpen is set as soon as the object arrives and is cleared by both closing paths.
    /// Nothing happens when loading yields no object.
    /// </summary>
    static public void CreateBoxView(Transform parent, Action OnCloseWindow = null)
    {
        QueueActionManager.AddAction("BoxView", () =>
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().BoxViewAssetPath, (prefab, objs) =>
            {
                if (prefab)
                {
                    prefab.transform.SetParent(parent, false);
                    var view = prefab.GetComponent<BoxView>();
                    Main.Instance.GamingUIView.boxWindowOpen = true;
                    if(!view)
                    {
                        view = prefab.gameObject.AddComponent<BoxView>();
                    }
                    view.Setup(OnCloseWindow);
                }

            });
        });
    }

    List<int> turnIdxList = new List<int>();

    /// <summary>
    /// Result drawn from the random pool: -1 until a spin starts, then 1 to 6. It sets both the
    /// wheel's end angle and the reward case.
    /// </summary>
    int resultItemIdx = -1;

    GameObject _turntableObj;
    Transform _turnTran;

    Button gemOpenBtn;

    Button freeOpenBtn;

    Text openGemText;

    Button _closeBtn;
    Action _onClose;
    Text _itemText1;
    Text _itemText2;
    Text _itemText3;
    Text _itemText4;
    Text _itemText5;
    Text _itemText6;

    /// <summary>
    /// Spin state read by Update: isTurning gates the animation, beginTime is the real-time start,
    /// and offset is the extra angle for the result.
    /// </summary>
    bool isTurning;
    float turnedAngle;
    float offset;
    double nowMaxBuyPrice;
    AnimationCurve curve;

    Vector3 tmpRot;
    float beginTime;

    //界面中间信息
    int addGem;
    double addDNA;

    private RandomPool m_randomPool = null;

    void Awake()
    {
        
    }

    /// <summary>
    /// Reads the curve and fills the labels. This relies on Setup having set the text fields, which
    /// CreateBoxView does synchronously after adding the component, before Unity calls Start.
    /// </summary>
    void Start()
    {
        curve = GetComponent<AnimTimeCurve>()._curve;
        InitTurntable();
    }

    void InitTurntable()
    {
        // Label 4 shows incomeMultiple + 1, so a config value of 1 reads as coins ×2.
        _itemText1.text = "+ " + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemRewardGemCount.ToString();
        _itemText2.text = "+ " + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemTime + "h";
        _itemText3.text = "× " + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBottleCount.ToString();
        _itemText4.text = "coins ×" + (Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().incomeMultiple+1).ToString();
        _itemText5.text = "×" + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemSpeedUpTime.ToString() + "s";
        _itemText6.text = "+ " + Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemDay + "day";
    }

    /// <summary>
    /// Sets the level label at once and the car sprite when it finishes loading. The sprite is left
    /// unchanged if loading yields nothing.
    /// </summary>
    void InitTurntableCar(int lv, Image carImage, Text carLvText)
    {
        CarLevelInfoItem carLevelInfo = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(lv);

        carLvText.text = carLevelInfo.level.ToString();

        Framework.ResourcesLoadBridge.LoadSprite(carLevelInfo.parkingCarImg, (sp, obj) =>
        {
            if(sp)
            {
                carImage.sprite = sp;
            }
        });
    }



    void Update()
    {
        if(isTurning)
        {
            // The angle is the curve value at the elapsed real time, truncated to whole degrees,
            // plus the result offset. realtimeSinceStartup keeps the spin independent of
            // Time.timeScale.
            turnedAngle = (int)curve.Evaluate(Time.realtimeSinceStartup - this.beginTime) + offset;
            tmpRot = _turnTran.transform.eulerAngles;
            tmpRot.z = turnedAngle;
            _turnTran.transform.eulerAngles = tmpRot;
            // The spin ends once elapsed time reaches the time of the curve's last key, so the
            // wheel rests at the last key's value plus the offset.
            if(Time.realtimeSinceStartup - beginTime >= curve[curve.length-1].time)
            {
                isTurning = false;
                StartCoroutine(TurntableFinish());
            }
        }
    }

    void InitTurnTime()
    {
        beginTime = Time.realtimeSinceStartup;
        turnedAngle = 0;
        // Each result is one 60-degree segment: result 3 adds 180 degrees and result 6 adds 360.
        offset = resultItemIdx * 60;
    }

    void SwitchLightItem()
    {

    }

    /// <summary>
    /// With the SDK present, the buttons are locked while the ad is requested; success spins the
    /// wheel and failure unlocks them again. The open event is recorded when the request is made,
    /// before either outcome. Without the SDK the wheel spins at once.
    /// </summary>
    void OnFreeOpenClick()
    {
        if(SDKManager.HasInstance)
        {
            EnableAllBtn(false);
            SDKManager.Instance.RequestAd(SDKManager.AdPlaceEnum.OpenBox, () =>
              {
                  StartTurntable();
                  Debug.LogWarning("** 打开宝箱广告获取成功");
              }, () =>
              {
                  Debug.LogWarning("** 打开宝箱广告获取失败");
                  EnableAllBtn(true);
              });
            SDKManager.Instance.RecordEvent(SDKManager.EventEnum.BoxOpen);
        }
        else
        {
            StartTurntable();
        }
    }

    void OnGemOpenClick()
    {
        // Too few gems opens the crystal shop and leaves the box closed. Otherwise the cost is
        // deducted before the spin starts.
        if (Main.Instance.GamePlayer.Gem < Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount)
        {
            CrystalShopView.Create(Main.Instance.TopCanvas.transform);
        }
        else
        {
            Main.Instance.GamePlayer.Gem -= Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount;
            StartTurntable();
            if (SDKManager.HasInstance)
            {
                SDKManager.Instance.RecordEvent(SDKManager.EventEnum.BoxOpen);
            }
        }

    }

    /// <summary>
    /// Order matters. The result is drawn before InitTurnTime because the offset is computed from
    /// resultItemIdx, and isTurning is set last so Update only sees a complete setup.
    /// </summary>
    void StartTurntable()
    {
        EnableAllBtn(false);
        GetRandomIndex();
        InitTurnTime();
        isTurning = true;
    }

    IEnumerator TurntableFinish()
    {
        // WaitForSeconds uses scaled time, unlike the spin itself, so this half-second pause
        // follows Time.timeScale.
        yield return new WaitForSeconds(0.5f);

        // Cases match the pool values 1 to 6, and any other value shows nothing. Hour and day
        // rewards are income per second × hours × 3600; for example, 10 per second with boxItemDay
        // 1 gives 10 × 1 × 24 × 3600 = 864000.
        switch (resultItemIdx)
        {
            case 1:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.AddSpeed, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemSpeedUpTime);
                break;
            case 2:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.Coin_buff, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleTime);
                break;
            case 3:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.Bottle, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBottleCount);
                break;
            case 4:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.TimeHour, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemTime * 3600);
                break;
            case 5:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.Ruby, Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemRewardGemCount);
                break;
            case 6:
                GetView.Create(QueueType.AddFirstAndExe, GetShowType.TimeDay, Main.Instance.GamePlayer.GetAllShipMoneyPerSec() * Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemDay * 24 * 3600);
                break;
            default:
                break;
        }

        turnedAngle = 0;
        beginTime = 0;
        offset = 0;

        EnableAllBtn(true);

        // The same teardown as OnCloseClick: mask off, flag cleared, caller told, queue advanced,
        // top bar returned.
        Destroy(this.gameObject);
        // Destroy only takes effect at the end of the frame, so the teardown calls after it still
        // run on this object.
        MaskUIManager.Instance.DisableMask();
        Main.Instance.GamingUIView.boxWindowOpen = false;
        if (_onClose != null)
            _onClose();
        QueueActionManager.Next();
        Main.Instance.GamingUIView.SetTopPartToMainParent();
    }

    /// <summary>
    /// Built on first use from six config probabilities, paired in order with the values 1 to 6,
    /// then reused for every later spin. Config values read after the first spin are therefore not
    /// picked up.
    /// </summary>
    protected RandomPool _randomPool
    {
        get
        {
            if(m_randomPool == null)
            {
                m_randomPool = new RandomPool(new float[] {  
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemSpeedUpTimeProbability,
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemIncomeMultipleProbability,
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemBoxCountProbability,
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemTimeProbability,
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemRewardGemProbability,
                    Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().boxItemDayProbability
                }, new object[] { 1, 2, 3, 4, 5, 6 }, 100, 3);
            }
            return m_randomPool;
        }
    }
    void GetRandomIndex()
    {
        // The pool returns an object, and the cast expects one of the boxed ints 1 to 6 given at
        // construction.
        resultItemIdx = (int)this._randomPool.PopValueFromRandomPool();
    }

    /// <summary>
    /// Must run before Start, since InitTurntable writes to the label fields found here. The six
    /// labels are children of the wheel node, so they rotate with it.
    /// </summary>
    public void Setup(Action OnCloseWindow = null)
    {
        _onClose = OnCloseWindow;
        _turntableObj = transform.Find("Turntable").gameObject;
        _turnTran = _turntableObj.transform.Find("TurntableNode/Wheel").transform;

        gemOpenBtn = transform.Find("Turntable/GemOpenButton").GetComponent<Button>();
        freeOpenBtn = transform.Find("Turntable/FreeOpenButton").GetComponent<Button>();

        openGemText = gemOpenBtn.transform.Find("Text").GetComponent<Text>();
        _closeBtn = transform.Find("closeButton").GetComponent<Button>();
        _itemText1 = _turnTran.Find("itemText1").GetComponent<Text>();
        _itemText2 = _turnTran.Find("itemText2").GetComponent<Text>();
        _itemText3 = _turnTran.Find("itemText3").GetComponent<Text>();
        _itemText4 = _turnTran.Find("itemText4").GetComponent<Text>();
        _itemText5 = _turnTran.Find("itemText5").GetComponent<Text>();
        _itemText6 = _turnTran.Find("itemText6").GetComponent<Text>();
        
        gemOpenBtn.onClick.AddListener(OnGemOpenClick);
        freeOpenBtn.onClick.AddListener(OnFreeOpenClick);
        _closeBtn.onClick.AddListener(OnCloseClick);

        // The mask stays on until OnCloseClick or TurntableFinish disables it, and the top bar is
        // moved above the window until then.
        MaskUIManager.Instance.EnableMask();

        Main.Instance.GamingUIView.SetTopPartToTopParent();

        openGemText.text = Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().openBoxCostGemCount.ToString();
    }

    /// <summary>
    /// Same teardown as the end of TurntableFinish, plus a click sound. Destroy is deferred, so the
    /// lines after it still run.
    /// </summary>
    void OnCloseClick()
    {
        Destroy(this.gameObject);
        MaskUIManager.Instance.DisableMask();
        Framework.AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(2));//插入按钮点击音效
        Main.Instance.GamingUIView.boxWindowOpen = false;
        if (_onClose != null)
            _onClose();
        QueueActionManager.Next();
        Main.Instance.GamingUIView.SetTopPartToMainParent();
    }

    /// <summary>
    /// Toggles the Button components themselves; a disabled Button ignores clicks, which keeps a
    /// second spin from starting and the window from closing mid-spin.
    /// </summary>
    void EnableAllBtn(bool b)
    {
        gemOpenBtn.enabled = b;
        freeOpenBtn.enabled = b;
        _closeBtn.enabled = b;
    }
}
