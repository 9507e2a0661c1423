/*
 * Awake sets Instance before anything else, because every object it creates reads Main.Instance.
 * It then loads the configs from Resources/Config, creates the Player with initGem gems, and
 * builds TopCanvas from the HUD prefab plus three layers. Start begins the guide unless
 * guideFinish is set. Each Update ticks the global buffs and the enabled buffs of every car in
 * AllCars. A dead buff gets its finish hook and then its removal hook before it leaves its list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Builds the game at start and runs the global and per-car buffs each frame.
public class Main : MonoBehaviour
{
    public static Main Instance;

    public Player GamePlayer;
    public ConfigMgr ConfigMgr;
    public GamingUIView GamingUIView;
    public CarGroup CarGroup;
    public GameObject TopCanvas;
    public Transform TopEffectLayer;
    public bool guideFinish;
    public bool isVerSwitch;
    public bool doubleSpeed;

    List<GlobalBuffComponent> _globalBuffs = new List<GlobalBuffComponent>();

    void Awake()
    {
        Instance = this;
        ConfigMgr = new ConfigMgr();
        ConfigMgr.init(Resources.LoadAll<ScriptableObject>("Config"));
        GamePlayer = new Player();
        GamePlayer.Gem = ConfigMgr.GetConfig<GameParamConfig>().initGem;

        TopCanvas = new GameObject("TopCanvas");
        // GamingUIView and CarGroup are assigned only inside this callback, so they stay null
        // until the prefab has loaded.
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/GamingUIView", (go, objs) =>
        {
            go.transform.SetParent(TopCanvas.transform, false);
            GamingUIView = go.GetComponent<GamingUIView>();
            CarGroup = GamingUIView.CarGroup;
        });
        // Each layer is appended to TopCanvas after the HUD, so DialogView, Mask and
        // TopEffectLayer draw in that order on top of it.
        AddLayer("DialogView");
        AddLayer("Mask").AddComponent<MaskUIManager>();
        TopEffectLayer = AddLayer("TopEffectLayer").transform;

        // Index 6 is the background music path in AudioAssetInfo.
        AudioManager.Instance.PlayBGM(AudioAssetInfo.GetLoadPathFromIndex(6));
        new GameObject("SDKManager").AddComponent<SDKManager>();
    }

    void Start()
    {
        if (!guideFinish)
            StartGuide(1);
    }

    GameObject AddLayer(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(TopCanvas.transform, false);
        return go;
    }

    // Step 1 runs the new-player guide; once it has finished, the speed-up walkthrough (step 100) follows.
    void StartGuide(int step)
    {
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/NewGuideView", (go, objs) =>
        {
            go.transform.SetParent(TopCanvas.transform, false);
            // Moves the effect layer back to last place so effects draw above the newly added
            // guide view.
            TopEffectLayer.SetAsLastSibling();
            var mgr = NewPlayerGuideManager.CreateInstance(go.GetComponent<NewGuideView>(), step);
            if (step == 1)
                mgr.OnGuideMgrDestroy = () => { if (guideFinish) StartGuide(100); };
        });
    }

    void Update()
    {
        float dt = Time.deltaTime;
        // Iterating copies lets buff hooks add or remove buffs during the tick.
        foreach (var buff in _globalBuffs.ToArray())
        {
            buff.m_DoBuffEffect(dt);
            if (buff.Dead)
            {
                buff.m_OnBuffFinish();
                buff.m_OnBuffRemoved();
                _globalBuffs.Remove(buff);
            }
        }
        foreach (var car in GamePlayer.CarMgr.AllCars)
        {
            if (car == null)
                continue;
            foreach (var buff in car.Buffs.ToArray())
            {
                // A disabled car buff is not ticked, so it cannot expire until it is enabled
                // again.
                if (!buff.Enable)
                    continue;
                buff.m_DoBuffEffect(dt, car);
                if (buff.Dead)
                {
                    buff.m_OnBuffFinish();
                    buff.m_OnBuffRemoved();
                    car.Buffs.Remove(buff);
                }
            }
        }
    }

    public void AddGlobalBuff(GlobalBuffComponent buff)
    {
        buff.m_OnBuffStart();
        _globalBuffs.Add(buff);
    }

    public void PlayEffect(string path, Action<GameObject> callback)
    {
        Framework.ResourcesLoadBridge.LoadPrefab(path, (go, objs) =>
        {
            // A failed load is still reported: the callback receives null and the object is not
            // parented.
            if (go)
                go.transform.SetParent(TopEffectLayer, false);
            if (callback != null)
                callback(go);
        });
    }

    public void ResetDoubleSpeed()
    {
        doubleSpeed = false;
    }

    public void DelayStart()
    {
        // Recomputes the income bar from the current racing cars.
        GamingUIView.RefreshMoneyBar(GamePlayer.GetCurMoneyPerSec());
    }
}
