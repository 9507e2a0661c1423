/*
 * Awake finds its child widgets by fixed names, wires the buttons to open windows on TopCanvas,
 * and subscribes to Player.OnCarSpeedChange. That keeps the per-second income bar and the track's
 * speed tails current whenever racing changes. Update adds income every frame and redraws coins,
 * gems and DHB. Awake reads Main.Instance, so GamePlayer and TopCanvas must already exist.
 */
using UnityEngine;
using UnityEngine.UI;

// The HUD: top bar, shop buttons, car grid, track and the buttons that open the windows.
public class GamingUIView : MonoBehaviour
{
    public bool boxWindowOpen;
    public bool newCarOpen;
    public bool shopWindowOpen;
    public ShopWindow ShopWindow;
    public WindView windView;

    public Transform TopPart;
    public Transform ShopGroup;
    public CarGrid CarGrid;
    public CarGroup CarGroup;
    public Button DHBBar;
    public Button SpeedUpBtn;
    public Button BoxBtn;
    public Button BoostsBtn;

    Text _coinText;
    Text _gemText;
    Text _moneyBarText;
    Text _dhbText;

    void Awake()
    {
        TopPart = transform.Find("TopPart");
        _coinText = TopPart.Find("CoinText").GetComponent<Text>();
        _gemText = TopPart.Find("GemText").GetComponent<Text>();
        _moneyBarText = TopPart.Find("MoneyBar").GetComponent<Text>();
        ShopGroup = transform.Find("ShopGroup");
        CarGrid = transform.Find("CarGrid").GetComponent<CarGrid>();
        CarGroup = transform.Find("CarGroup").GetComponent<CarGroup>();
        DHBBar = transform.Find("DHBBar").GetComponent<Button>();
        _dhbText = DHBBar.transform.Find("Text").GetComponent<Text>();
        SpeedUpBtn = transform.Find("SpeedUpBtn").GetComponent<Button>();
        BoxBtn = transform.Find("BoxBtn").GetComponent<Button>();
        BoostsBtn = transform.Find("BoostsBtn").GetComponent<Button>();

        var main = Main.Instance;
        var topCanvas = main.TopCanvas.transform;
        // The first shop button places a level 1 standby car in the first free slot. It does
        // nothing when all eight slots are full.
        ShopGroup.GetChild(0).GetComponent<Button>().onClick.AddListener(() => GiftManager.Instance.CreateGiftByLevel(1, eCarState.StandBy));
        ShopGroup.GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Opens the shop only while shopWindowOpen is false.
            if (!shopWindowOpen)
                ShopWindow.Create(topCanvas);
        });
        DHBBar.onClick.AddListener(() =>
        {
            // Looks the window up by name among TopCanvas's direct children, so a second one is
            // not opened while one is there.
            if (!topCanvas.Find("ConstructionFundsUI"))
                ConstructionFundsUI.Create(topCanvas);
        });
        SpeedUpBtn.onClick.AddListener(() =>
        {
            // No wind window opens while double speed is active or one is already shown.
            if (!main.doubleSpeed && !topCanvas.Find("WindView"))
                WindView.Create(topCanvas);
        });
        BoxBtn.onClick.AddListener(() =>
        {
            if (!boxWindowOpen)
                BoxView.CreateBoxView(topCanvas);
        });
        // This button has no guard, so each tap creates another boosts view.
        BoostsBtn.onClick.AddListener(() => BoostsShopView.CreateBoostsShopView(topCanvas));
        // The lambda reads the rate when called, so the bar always reflects the current racing
        // cars and IncomeMultiple.
        main.GamePlayer.OnCarSpeedChange += () => RefreshMoneyBar(main.GamePlayer.GetCurMoneyPerSec());
        main.GamePlayer.OnCarSpeedChange += CarGroup.RefreshCarsSpeedTail;
        // Starts at 0, since no car races when the view is built.
        RefreshMoneyBar(0);
    }

    // Racing cars earn their income every frame.
    void Update()
    {
        var player = Main.Instance.GamePlayer;
        // Income scales with frame time: at 10 per second and a frame of 1/30 s, a third of a coin
        // is added.
        player.Money += player.GetCurMoneyPerSec() * Time.deltaTime;
        _coinText.text = MoneyUnit.MoneyToStr(player.Money);
        _gemText.text = player.Gem.ToString();
        _dhbText.text = player.DHB.ToString();
    }

    public void RefreshMoneyBar(double perSecond)
    {
        _moneyBarText.text = MoneyUnit.MoneyToStr(perSecond) + "/s";
    }

    public void SetTopPartToTopParent()
    {
        // Keeps the world position while moving under TopCanvas, and makes it the last sibling so
        // it draws above the other layers.
        TopPart.SetParent(Main.Instance.TopCanvas.transform, true);
        TopPart.SetAsLastSibling();
    }

    public void SetTopPartToMainParent()
    {
        // Moving back does not restore its earlier sibling order.
        TopPart.SetParent(transform, true);
    }
}
