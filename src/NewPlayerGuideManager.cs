/*
 * Runs a scripted, step-by-step guide as a per-frame state machine held in one shared component.
 * CreateInstance attaches the component to a guide view and calls Setup, which starts the chosen
 * step a frame later. Most steps load an effect prefab and aim the view's two focus rects and
 * circular mask at a target; the rest open a plot dialog. Each step ends by setting _isCreated.
 * Update then runs the matching check, which waits for that flag and a game-state condition,
 * removes the effect, advances NewPlayerStep, clears the flag and queues the next step. Steps 1 to
 * 21 form the main path, 100 and 101 a speed-up path, and -1 ends the guide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AorFramework;

public class NewPlayerGuideManager : MonoBehaviour
{
    /// <summary>
    /// The one live manager. Awake, CreateInstance and Dispose set or clear it, and the static
    /// accessors only read it.
    /// </summary>
    private static NewPlayerGuideManager _instance;
    /// <summary>
    /// Invoked from OnDestroy and then set to null, so subscribers are told of this instance's
    /// destruction at most once.
    /// </summary>
    public Action OnGuideMgrDestroy;
    /// <summary>
    /// The guide view whose FocusRect0, FocusRect1 and circularMask the steps reposition. It is
    /// assigned only in Setup, so no step may run before Setup has been called.
    /// </summary>
    private NewGuideView _view;
    /// <summary>
    /// Becomes true only once the current step has finished placing its effect or opening its
    /// dialog. Every check requires it, so a check cannot pass while its step is still waiting on a
    /// delay or a prefab load. Each check clears it again when it advances.
    /// </summary>
    private bool _isCreated = false;
    /// <summary>
    /// The effect instance for the current step. Steps load a new one only while this is null.
    /// Checks destroy it and set it to null before scheduling the next step, so each step starts
    /// from an empty slot.
    /// </summary>
    private GameObject _novHandCache = null;
   
    /// <summary>
    /// The state Update switches on: 1 to 21 on the main path, 100 and 101 on the speed-up path, -1
    /// when done. Any other value matches no case, and the guide then does nothing.
    /// </summary>
    public int NewPlayerStep = 1;

    public static NewPlayerGuideManager Instance
    { 
        // Returns the stored reference without any check. After Dispose it is null.
        get { return _instance; } 
    }

    public static bool HasInstance
    { 
        // Uses UnityEngine.Object's overloaded inequality, so a manager that Unity has destroyed
        // but that is still referenced counts as absent.
        get { return _instance != null; }
    }
             
    /// <summary>
    /// When a live manager already exists, it is returned unchanged and both view and step are
    /// ignored. Otherwise the component on the view's GameObject is reused or added, and Setup
    /// runs. The view must not be null, since its components are read first.
    /// </summary>
    public static NewPlayerGuideManager CreateInstance(NewGuideView view, int step = 1)
    {
        if (!_instance)
        {
            _instance = view.GetComponent<NewPlayerGuideManager>();
            // On an active GameObject, AddComponent runs Awake at once, and Awake already stores
            // the new component in _instance. The assignment here gives the same result either
            // way.
            if (!_instance)
                _instance = view.gameObject.AddComponent<NewPlayerGuideManager>();
            _instance.Setup(view, step);
        }
        return _instance;
    }

    /// <summary>
    /// Acts on the static instance rather than on this, so calling it on any component disposes the
    /// live manager. It destroys the whole GameObject, which is the view itself when CreateInstance
    /// was used. Unity finishes the destruction at the end of the frame, and OnDestroy then raises
    /// OnGuideMgrDestroy.
    /// </summary>
    public void Dispose()
    {
        if (_instance != null) { 
            Destroy(NewPlayerGuideManager._instance.gameObject); 
            NewPlayerGuideManager._instance = null;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        // The first instance claims the static slot. A later instance removes only its own
        // component, and the rest of Awake still runs on its GameObject.
        if (!_instance)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this);
        }

        // Ensures an Image exists on this object. With alpha zero it draws nothing, but
        // raycastTarget true lets it catch UI pointer raycasts over its rect, so they do not reach
        // UI drawn beneath it.
        Image mask = this.GetComponent<Image>();
        if (!mask)
        {
            mask = this.gameObject.AddComponent<Image>();
        }
        if (mask)
        {
            // With no sprite assigned, the Image is a plain rect of the given color.
            mask.sprite = null;
            mask.color = new Color(0, 0, 0, 0);
            mask.raycastTarget = true;
        }
    }

    private void OnDestroy()
    {
        if (null != OnGuideMgrDestroy)
        {
            OnGuideMgrDestroy();
            OnGuideMgrDestroy = null;
        }
    }

    //外部调用
    public void Setup(NewGuideView view, int step)
    {
        _view = view;
        NewPlayerStep = step;
        // Only 1 and 100 start a sequence. Any larger step, such as 5, is rewritten to -1 and sets
        // Main.Instance.guideFinish, so the guide does not resume part-way. A step of 0 or below
        // is kept as given and matches no case, so nothing runs.
        if (step > 1 && step != 100)
        {
            NewPlayerStep = -1;
            Main.Instance.guideFinish = true;
        }
        // The chosen step starts one frame later rather than inside Setup. Until then Update
        // already runs the matching check, which waits because _isCreated is still false.
        DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
        {
            switch (NewPlayerStep)
            {
                case 1:
                    Step1();
                    break;
                case 100:
                    SpeedUpStep1();
                    break;
            }
        }));



    }

    private void Step1()
    {
        // Returns early if the dialog is already up, so a repeated call does not open a second
        // one.
        if (_isCreated)
        {
            return;
        }
        // Find with a plain name searches only direct children, so WhiteMask must sit directly
        // under this object.
        transform.Find("WhiteMask").gameObject.SetActive(false);
        Debug.Log("第二步");
        _isCreated = true;
        // Later steps reset this size before showing the mask again, for example to 400 by 400 in
        // Step2.
        _view.circularMask.sizeDelta = new Vector2(9999, 9999);
        PlotDialog.Create(2, transform);
    }

    /// <summary>
    /// Runs every frame while NewPlayerStep is 1. Because Find sees only direct children, the
    /// dialog counts as closed once no direct child named PlotDialog remains.
    /// </summary>
    private void Step1Check()
    {
        if (_isCreated && transform.Find("PlotDialog") == null)
        {
            // The step number and _isCreated change before the delay, so this check fires once.
            // During the delay, the next step's check idles because _isCreated is false.
            NewPlayerStep = 2;
            _isCreated = false;

            // Step2 starts 0.8 seconds after the frame in which the dialog is found gone.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step2();
            }));
        }
    }

    private void Step2()
    {
        Debug.Log("第三步");

        // Every check sets _novHandCache to null before scheduling a step, so on the normal path
        // this test passes and a new effect is loaded.
        if (!_novHandCache)
        {
            // Nothing inside the callback runs until the loader invokes it, so Step2Check keeps
            // waiting until then.
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                // If the load yields no object, _isCreated stays false, Step2Check never passes, and
                // the guide holds at this step. The same holds for every step that loads the hand.
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                // SetParent with worldPositionStays false keeps the prefab's local values under
                // TopEffectLayer. SetAsLastSibling then draws it after its siblings in that layer.
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Reads the world position of ShopGroup's first child. The effect, both focus
                // rects and the mask are all moved to this point, so they share one center.
                Vector3 pos = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(0).transform.position;
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                // Both focus rects get the same 288 by 128 size, so together they outline one
                // region.
                _view.FocusRect0.sizeDelta = new Vector2(288, 128);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(288, 128);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                // The mask starts at scale 3 and DOTween shrinks it to 1 over 0.6 seconds. The
                // float overload of DOScale sets every axis to that value.
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.6f);

                // Raising the flag inside the callback, not in Step2, keeps Step2Check idle until
                // the load has completed.
                _isCreated = true;
            });
        }
    }

    private void Step2Check()
    {
        // Passes at exactly one standby car. Step3 then shows the same highlight again, and
        // Step3Check waits for the count to reach two.
        if (_isCreated && Main.Instance.GamePlayer.StandByCarNum == 1)
        {
            // Destroying the effect and clearing the field first lets Step3's null test load a
            // fresh instance.
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 3;
            _isCreated = false;
            // DelayToNextFrame defers Step3 by one frame. By then the old effect is gone, since
            // Unity completes Destroy at the end of the current frame.
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step3();
            }));
        }

    }

    /// <summary>
    /// Same placement as Step2 but public. It is reached from Step2Check and advances once the
    /// standby count reaches two.
    /// </summary>
    public void Step3()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                Vector3 pos = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(0).transform.position;
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(288, 128);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(288, 128);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.6f);

                _isCreated = true;
            });
        }
    }

    private void Step3Check()
    {
        // Passes at exactly two standby cars and starts Step4 on the next frame.
        if (_isCreated && Main.Instance.GamePlayer.StandByCarNum == 2)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 4;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step4();
            }));
        }

    }

    private void Step4()
    {
        Debug.Log("第五步");

        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Walks CarGrid by index: child 1, then its child 0, then that child's child 1.
                // Reordering those children changes which element the effect lands on.
                _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).transform.position;
                // Plays the Noviceguidance02 state, so the loaded prefab needs an Animator that
                // has this state.
                _novHandCache.GetComponent<Animator>().Play("Noviceguidance02");

                // Unlike Step2, this step places the rects and mask by anchoredPosition, in the
                // view's anchor space, instead of copying a world position. FocusRect1 is taller
                // here, 164.86 against FocusRect0's 122.5.
                _view.FocusRect0.anchoredPosition = new Vector2(0f, 345.3f);
                _view.FocusRect0.sizeDelta = new Vector2(575f, 122.5f);
                _view.FocusRect1.anchoredPosition = new Vector2(0f, 345.3f);
                _view.FocusRect1.sizeDelta = new Vector2(575f, 164.86f);
                _view.circularMask.anchoredPosition = new Vector2(1f, 333f);
                _view.circularMask.sizeDelta = new Vector2(600f, 600f);
                // The mask shrinks from scale 3 to 1 over 0.5 seconds, a little faster than
                // Step2's 0.6.
                _view.circularMask.localScale = new Vector2(3f, 3f);
                _view.circularMask.DOScale(1, 0.5f);
                _isCreated = true;
            });
        }
    }

    private void Step4Check()
    {
        // Step3Check left two standby cars, and this passes once the count falls back to one.
        if (_isCreated && Main.Instance.GamePlayer.StandByCarNum == 1)
        {
            //放车
            if (Main.Instance.GamePlayer.CarMgr.AllCars[0] == null)
            {
                // Runs only when slot 0 of AllCars is empty. One frame later the car in slot 1 is
                // moved into slot 0, and grid item 0 is refreshed from its new state. AllCars
                // needs at least two entries for these index reads.
                DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
                {
                    Main.Instance.GamePlayer.MoveCar(Main.Instance.GamePlayer.CarMgr.AllCars[1], 0);
                    var itemView = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(0);
                    // Unity's bool conversion skips the refresh when the item view is missing or
                    // destroyed.
                    if (itemView)
                    {
                        itemView.RefreshStateByCarState();
                    }
                }));

            }

            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 5;
            _isCreated = false;
            // The mask stays hidden for the whole delay, and Step5 turns it back on once its
            // effect has loaded.
            _view.circularMask.gameObject.SetActive(false);

            // Waits the configured newCarCloseBtnDelayTime plus 0.2 seconds; with a setting of
            // 1.0, Step5 runs 1.2 seconds later. The close button under DialogView/NewCarShowUI
            // must exist by the time Step5's load completes.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime + 0.2f, () =>
            {
                Step5();
            }));
        }
    }

    private void Step5()
    {
        Debug.Log("第六步");

        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Finds the close button by path from TopCanvas. Storing the world position in a
                // Vector2 drops z, so the effect, rects and mask are placed at z 0.
                Vector2 pos = Main.Instance.TopCanvas.transform.Find("DialogView/NewCarShowUI/closeButton").position;
                _novHandCache.transform.position = pos;
                // Tilts the effect -67 degrees about z, the same angle used on each close-button
                // step: 5, 10, 15 and 19.
                _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                // Turns back on the mask that Step4Check hid.
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                // Moves the guide view to the end of its siblings, then the effect layer to the
                // end of its own. If both share a parent, the effect layer ends up drawn above the
                // view.
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step5Check()
    {
        // Needs both a highest car level of exactly 2 and the new-car dialog flag cleared. If only
        // one of them holds, the step keeps waiting.
        if (_isCreated && Main.Instance.GamePlayer.MaxCarLevel == 2 && !Main.Instance.GamingUIView.newCarOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 6;
            _isCreated = false;

            // Zero position and size collapse both focus rects while no effect is shown. Step6
            // sets them again.
            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            // Hides the mask if it is showing. Step6 turns it on again after its load.
            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step6();
            }));

        }
    }

    private void Step6()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).transform.position;
                _novHandCache.GetComponent<Animator>().Play("Noviceguidance03");

                // Here the two focus rects differ: FocusRect0 is 236 by 122 at (-145, 340), and
                // FocusRect1 is a tall 361 by 861 area at (-466, -133). Two separate regions are
                // marked at once.
                _view.FocusRect0.anchoredPosition = new Vector2(-145f, 340f);
                _view.FocusRect0.sizeDelta = new Vector2(236f, 122f);
                _view.FocusRect1.anchoredPosition = new Vector2(-466f, -133f);
                _view.FocusRect1.sizeDelta = new Vector2(361f, 861f);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.anchoredPosition = new Vector2(-290f, 166f);
                _view.circularMask.sizeDelta = new Vector2(900f, 900f);
                // The 900 mask starts at scale 4 rather than 3, so it shrinks from four times its
                // size over 0.5 seconds.
                _view.circularMask.localScale = new Vector2(4, 4);
                _view.circularMask.DOScale(1, 0.5f);
                _isCreated = true;
            });
        }
    }
    private void Step6Check()
    {
        // Passes once exactly one car is in the racing list, then starts Step7 on the next frame.
        if (_isCreated && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 1)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 7;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step7();
            }));
        }

    }
    private void Step7()
    {
        // Clears the previous highlight at once and shows the next one only after the delay
        // computed below.
        _view.FocusRect0.anchoredPosition = Vector2.zero;
        _view.FocusRect0.sizeDelta = Vector2.zero;
        _view.FocusRect1.anchoredPosition = Vector2.zero;
        _view.FocusRect1.sizeDelta = Vector2.zero;

        if (_view.circularMask.gameObject.activeSelf)
        {
            _view.circularMask.gameObject.SetActive(false);
        }

        // Looks up the data for the player's highest car level and computes t = 1000 / baseSpeed *
        // 0.6. With a baseSpeed of 200, 1000 / 200 = 5 and 5 * 0.6 = 3, so the effect is requested
        // after 3 seconds. Step7Check idles meanwhile because _isCreated is false.
        var carData = Main.Instance.ConfigMgr.GetConfig<CarLevelInfo>().GetCarDataByLevel(Main.Instance.GamePlayer.MaxCarLevel);
        float t = 1000 / carData.baseSpeed * 0.6f;
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(t, () =>
        {
            // This null test runs when the delay ends, not when Step7 is called.
            if (!_novHandCache)
            {
                Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
                {
                    if (!prefab)
                    {
                        return;
                    }
                    _novHandCache = prefab;
                    _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                    _novHandCache.transform.SetAsLastSibling();
                    _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).transform.position;
                    // Same cell as Step6 but plays Noviceguidance01, and both focus rects sit
                    // together on (-145, 340).
                    _novHandCache.GetComponent<Animator>().Play("Noviceguidance01");

                    _view.FocusRect0.anchoredPosition = new Vector2(-145f, 340f);
                    _view.FocusRect0.sizeDelta = new Vector2(236f, 122f);
                    _view.FocusRect1.anchoredPosition = new Vector2(-145f, 340f);
                    _view.FocusRect1.sizeDelta = new Vector2(236f, 122f);
                    _view.circularMask.gameObject.SetActive(true);
                    _view.circularMask.anchoredPosition = new Vector2(-150f, 325f);
                    _view.circularMask.sizeDelta = new Vector2(400f, 400f);
                    _view.circularMask.localScale = new Vector2(3, 3);
                    _view.circularMask.DOScale(1, 0.6f);

                    _isCreated = true;
                });
            }
        }));
    }

    private void Step7Check()
    {
        // Passes once the racing list is empty again.
        if (_isCreated && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 8;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step8();
            }));
        }

    }

    private void Step8()
    {
        // When slot 1 holds no car, GiftManager creates a level 2 car in the Egg state. Step8Check
        // reads slot 1's CarState directly, so a car must be in that slot by the time _isCreated
        // is set.
        if (Main.Instance.GamePlayer.CarMgr.GetCarByIndex(1) == null)//无车直接创建
        {
            GiftManager.Instance.CreateGiftByLevel(2, eCarState.Egg);
        }

        _view.FocusRect0.anchoredPosition = Vector2.zero;
        _view.FocusRect0.sizeDelta = Vector2.zero;
        _view.FocusRect1.anchoredPosition = Vector2.zero;
        _view.FocusRect1.sizeDelta = Vector2.zero;

        if (_view.circularMask.gameObject.activeSelf)
        {
            _view.circularMask.gameObject.SetActive(false);
        }
        // The effect is requested 1.5 seconds after the highlight is cleared.
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1.5f, () =>
        {
            if (!_novHandCache)
            {
                Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
                {
                    if (!prefab)
                    {
                        return;
                    }
                    _novHandCache = prefab;
                    _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                    _novHandCache.transform.SetAsLastSibling();
                    // Points at the same cell as Step4, CarGrid child 1, then child 0, then child
                    // 1, but plays no animation state.
                    _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).transform.position;

                    _view.FocusRect0.anchoredPosition = new Vector2(144, 340);
                    _view.FocusRect0.sizeDelta = new Vector2(250, 150);
                    _view.FocusRect1.anchoredPosition = new Vector2(144, 340);
                    _view.FocusRect1.sizeDelta = new Vector2(250, 150);
                    _view.circularMask.gameObject.SetActive(true);
                    _view.circularMask.anchoredPosition = new Vector2(153, 325f);
                    _view.circularMask.sizeDelta = new Vector2(400, 400);
                    _view.circularMask.localScale = new Vector2(3, 3);
                    _view.circularMask.DOScale(1, 0.5f);

                    _isCreated = true;
                });
            }
        }));
    }

    private void Step8Check()
    {
        // The && stops evaluation while _isCreated is false, so slot 1 is read only after Step8's
        // delayed callback has run. The check passes once that car is no longer an Egg.
        if (_isCreated && Main.Instance.GamePlayer.CarMgr.GetCarByIndex(1).CarState != eCarState.Egg)
        {
            Destroy(_novHandCache);
            _novHandCache = null;

            NewPlayerStep = 9;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            // Step9 adds its own 1 second wait, so the effect is requested about 1.8 seconds after
            // this check passes.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step9();
            }));

        }
    }

    private void Step9()
    {
        DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1f, () =>
        {
            if (!_novHandCache)
            {
                Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
                {
                    if (!prefab)
                    {
                        return;
                    }
                    _novHandCache = prefab;
                    _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                    _novHandCache.transform.SetAsLastSibling();
                    _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(1).transform.position;
                    // Same cell and animation as Step4, with both focus rects 575 by 150 at (0,
                    // 342) and a 700 mask.
                    _novHandCache.GetComponent<Animator>().Play("Noviceguidance02");

                    _view.FocusRect0.anchoredPosition = new Vector2(0f, 342f);
                    _view.FocusRect0.sizeDelta = new Vector2(575f, 150f);
                    _view.FocusRect1.anchoredPosition = new Vector2(0f, 342f);
                    _view.FocusRect1.sizeDelta = new Vector2(575f, 150f);
                    _view.circularMask.gameObject.SetActive(true);
                    _view.circularMask.anchoredPosition = new Vector2(1f, 340f);
                    _view.circularMask.sizeDelta = new Vector2(700f, 700f);
                    _view.circularMask.localScale = new Vector2(3f, 3f);
                    _view.circularMask.DOScale(1, 0.5f);
                    _isCreated = true;
                });
            }
        }));

    }

    private void Step9Check()
    {
        // Passes once the highest car level is exactly 3.
        if (_isCreated && Main.Instance.GamePlayer.MaxCarLevel == 3)
        {
            //放车
            if (Main.Instance.GamePlayer.CarMgr.AllCars[0] == null)
            {
                // Same slot move as Step4Check: if slot 0 is empty, slot 1's car moves there on
                // the next frame and grid item 0 is refreshed.
                DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
                {
                    Main.Instance.GamePlayer.MoveCar(Main.Instance.GamePlayer.CarMgr.AllCars[1], 0);
                    var itemView = Main.Instance.GamingUIView.CarGrid.GetItemViewByIndex(0);
                    if (itemView)
                    {
                        itemView.RefreshStateByCarState();
                    }
                }));
            }

            Destroy(_novHandCache);
            _novHandCache = null;
            // Hides the mask before the delay. The focus rects keep Step9's placement until Step10
            // moves them.
            _view.circularMask.gameObject.SetActive(false);


            NewPlayerStep = 10;
            _isCreated = false;

            // Same delay as before Step5: newCarCloseBtnDelayTime plus 0.2 seconds.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(Main.Instance.ConfigMgr.GetConfig<GameParamConfig>().newCarCloseBtnDelayTime+0.2f, () =>
            {
                Step10();
            }));
        }
    }

    /// <summary>
    /// Mirrors Step5 and aims the effect, focus rects and mask at the new-car dialog's close
    /// button.
    /// </summary>
    private void Step10()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                Vector2 pos = Main.Instance.TopCanvas.transform.Find("DialogView/NewCarShowUI/closeButton").position;
                _novHandCache.transform.position = pos;
                _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step10Check()
    {
        // Unlike Step5Check, only the dialog flag is tested here; the car level is not checked
        // again.
        if (_isCreated && !Main.Instance.GamingUIView.newCarOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;

            NewPlayerStep = 11;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step11();
            }));

        }
    }

    private void Step11()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Mirrors Step6's cell, layout and Noviceguidance03 animation.
                _novHandCache.transform.position = Main.Instance.GamingUIView.CarGrid.transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).transform.position;
                _novHandCache.GetComponent<Animator>().Play("Noviceguidance03");

                _view.FocusRect0.anchoredPosition = new Vector2(-145f, 340f);
                _view.FocusRect0.sizeDelta = new Vector2(236f, 122f);
                _view.FocusRect1.anchoredPosition = new Vector2(-466f, -133f);
                _view.FocusRect1.sizeDelta = new Vector2(361f, 861f);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.anchoredPosition = new Vector2(-290f, 166f);
                _view.circularMask.sizeDelta = new Vector2(900f, 900f);
                _view.circularMask.localScale = new Vector2(4, 4);
                _view.circularMask.DOScale(1, 0.5f);
                _isCreated = true;
            });
        }
        // Starts the HotUpdate config coroutine on this component right away, outside the load
        // callback, so it starts even when no effect loads. Unity stops the coroutine if this
        // GameObject is destroyed, as Dispose does when the guide ends.
        StartCoroutine(HotUpdate.Instance.UpdateConfig());
    }

    private void Step11Check()
    {
        // Passes at exactly one racing car, as in Step6Check, and clears the highlight before the
        // 0.8 second wait.
        if (_isCreated && Main.Instance.GamePlayer.CarMgr.RacingCars.Count == 1)
        {
            Destroy(_novHandCache);
            _novHandCache = null;

            NewPlayerStep = 12;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
            {
                _view.circularMask.gameObject.SetActive(false);
            }

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step12();
            }));
        }

    }

    private void Step12()
    {
        // Sets the flag and opens plot dialog 3 under this object. Step12Check then waits until no
        // direct child named PlotDialog remains.
        _isCreated = true;
        PlotDialog.Create(3, transform);
    }

    private void Step12Check()
    {
        if (_isCreated && transform.Find("PlotDialog") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 13;
            _isCreated = false;

            // Step13 starts half a second after the dialog closes.
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () =>
            {
                Step13();
            }));
        }
    }

    private void Step13()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                // The bar's position is read first. The effect is placed 0.5 world units lower,
                // while the rects and mask stay centered on the bar; a bar at (2, 3) puts the
                // effect at (2, 2.5).
                Vector2 pos = Main.Instance.GamingUIView.DHBBar.transform.position;
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                _novHandCache.transform.position = new Vector2(pos.x, pos.y - 0.5f);
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step13Check()
    {
        // Transform's bool conversion makes this pass as soon as TopCanvas has a direct child
        // named ConstructionFundsUI.
        if (_isCreated && Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI"))
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 14;
            _isCreated = false;

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.5f, () =>
            {
                Step14();
            }));
        }
    }

    private void Step14()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                // Looks up exchangeBtn inside that panel. The panel must still be open after the
                // 0.5 second delay and the load.
                Vector2 pos = Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI").Find("exchangeBtn").position;
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(300, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(300, 120);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step14Check()
    {
        // Passes once the player's DHB value is above zero. Step15 follows after 2.5 seconds.
        if (_isCreated && Main.Instance.GamePlayer.DHB > 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 15;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
                _view.circularMask.gameObject.SetActive(false);

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(2.5f, () =>
            {
                Step15();
            }));
        }
    }

    private void Step15()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Aims at the panel's CloseBtn with the same -67 degree tilt as the other
                // close-button steps.
                Vector2 pos = Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI/CloseBtn").position;
                _novHandCache.transform.position = pos;
                _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step15Check()
    {
        // The inverse of Step13Check: passes once the ConstructionFundsUI child is gone.
        if (_isCreated && Main.Instance.TopCanvas.transform.Find("ConstructionFundsUI") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 16;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
                _view.circularMask.gameObject.SetActive(false);

            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(0.8f, () =>
            {
                Step16();
            }));
        }
    }

    private void Step16()
    {

        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Targets ShopGroup's second child, where Step2 and Step3 used the first.
                Vector3 pos = Main.Instance.GamingUIView.ShopGroup.transform.GetChild(1).transform.position;
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(131, 135);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(131, 135);
                _view.circularMask.gameObject.SetActive(true);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.6f);

                _isCreated = true;
            });
        }
    }

    private void Step16Check()
    {
        // Passes while the shop window flag is set. The mask is not hidden here, so it stays on
        // for Step17 to move.
        if (_isCreated && Main.Instance.GamingUIView.shopWindowOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 17;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step17();
            }));
        }

    }
    private void Step17()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Reads the construction button inside ShopWindow under TopCanvas. Step16Check
                // required the window to be open one frame earlier.
                Vector2 pos = Main.Instance.TopCanvas.transform.Find("ShopWindow/Content/constructionBtn").position;
                _novHandCache.transform.position = pos;

                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                // The mask needs no SetActive call because Step16Check left it on.
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step17Check()
    {
        // Passes once the shop window's curSelectIndex equals 1.
        if (_isCreated && Main.Instance.GamingUIView.ShopWindow.curSelectIndex == 1)
        {

            Destroy(_novHandCache);
            _novHandCache = null;

            NewPlayerStep = 18;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step18();
            }));
        }
    }

    private void Step18()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Takes BuyBtn/Label from the first entry in the construction list's content.
                Vector2 pos = Main.Instance.GamingUIView.ShopWindow.transform
                    .Find("Content/ConstructionScrollView/Viewport/Content")
                    .GetChild(0).Find("BuyBtn/Label")
                    .position;
                _novHandCache.transform.position = pos;
                // The position assignment that follows moves each rect onto pos. sizeDelta is not
                // set, so both rects keep Step17's 124 by 120.
                _view.FocusRect0.anchoredPosition = new Vector2(214, 515);
                _view.FocusRect0.position = pos;
                _view.FocusRect1.anchoredPosition = new Vector2(214, 515);
                _view.FocusRect1.position = pos;
                _view.circularMask.position = pos;
                // This step uses a 360 mask instead of 400.
                _view.circularMask.sizeDelta = new Vector2(360, 360);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.6f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step18Check()
    {
        // Passes once PortLevel is above zero.
        if (_isCreated && Main.Instance.GamePlayer.PortLevel > 0)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 19;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step19();
            }));
        }
    }



    private void Step19()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Targets the shop window's own CloseBtn, found from ShopWindow rather than
                // TopCanvas.
                Vector2 pos = Main.Instance.GamingUIView.ShopWindow.transform
            .Find("Content/CloseBtn")
            .position;
                _novHandCache.transform.position = pos;
                _novHandCache.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, -67));
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(124, 120);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(124, 120);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(400, 400);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();
                _isCreated = true;
            });
        }
    }

    private void Step19Check()
    {
        // Passes once the shop window flag is cleared.
        if (_isCreated && !Main.Instance.GamingUIView.shopWindowOpen)
        {
            Destroy(_novHandCache);
            _novHandCache = null;

            NewPlayerStep = 20;
            _isCreated = false;

            _view.FocusRect0.anchoredPosition = Vector2.zero;
            _view.FocusRect0.sizeDelta = Vector2.zero;
            _view.FocusRect1.anchoredPosition = Vector2.zero;
            _view.FocusRect1.sizeDelta = Vector2.zero;

            if (_view.circularMask.gameObject.activeSelf)
                _view.circularMask.gameObject.SetActive(false);

            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                Step20();
            }));
        }
    }

    private void Step20()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(Main.Instance.TopEffectLayer, false);
                _novHandCache.transform.SetAsLastSibling();
                // Needs a GetView with a ConfirmBtn to exist under TopCanvas when the load
                // completes.
                Vector2 pos = Main.Instance.TopCanvas.transform
            .Find("GetView/ConfirmBtn")
            .position;
                _novHandCache.transform.position = pos;

                // The mask is not touched, so it stays hidden as Step19Check left it. Only the two
                // 300 by 150 focus rects mark the button.
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(300, 150);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(300, 150);
                _view.transform.SetAsLastSibling();
                Main.Instance.TopEffectLayer.SetAsLastSibling();

                _isCreated = true;
            });
        }
    }

    private void Step20Check()
    {
        // Passes once TopCanvas has no GetView child. Step21 follows 1.5 seconds later.
        if (_isCreated && Main.Instance.TopCanvas.transform.Find("GetView") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 21;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(1.5f, () =>
            {
                Step21();
            }));


        }
    }

    private void Step21()
    {
        if (_isCreated) { return; }
        _isCreated = true;
        // Deactivates both focus rect GameObjects instead of zeroing them. No later step on this
        // path turns them back on, since the guide ends after this dialog.
        _view.FocusRect0.gameObject.SetActive(false);
        _view.FocusRect1.gameObject.SetActive(false);
        PlotDialog.Create(4, transform);
    }

    private void Step21Check()
    {
        // Waits for dialog 4 to close, then records completion in Main and disposes.
        if (_isCreated && transform.Find("PlotDialog") == null)
        {
            NewPlayerStep = -1;//完成新手引导
            Main.Instance.guideFinish = true;
            _isCreated = false;

            // Dispose destroys this GameObject at the end of the frame. NewPlayerStep is already
            // -1, so Update's switch matches nothing until then.
            Dispose();
        }
    }

    private void SpeedUpStep1()
    {
        if (!_novHandCache)
        {
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                // Unlike the main path, the effect is parented to this object instead of
                // TopEffectLayer. It is drawn inside the guide and is destroyed together with it.
                _novHandCache.transform.SetParent(this.transform, false);
                _novHandCache.transform.SetAsLastSibling();
                // Targets SpeedUpBtn with 263.9 by 247.5 focus rects and a 350 mask.
                Vector2 pos = Main.Instance.GamingUIView.SpeedUpBtn.transform.position;
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(263.9f, 247.5f);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(263.9f, 247.5f);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(350, 350);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _isCreated = true;

            });
        }
    }

    private void SpeedUpStep1Check()
    {
        // Passes once TopCanvas has a direct child named WindView. SpeedUpStep2 then starts on the
        // next frame.
        if (_isCreated && Main.Instance.TopCanvas.transform.Find("WindView") != null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = 101;
            _isCreated = false;
            DelayActionManager.Instance.AddDelayAction(new DelayToNextFrame(() =>
            {
                SpeedUpStep2();
            }));
        }
    }

    private void SpeedUpStep2()
    {
        if (!_novHandCache)
        {
            // Moves the guide to the end of its siblings before loading, so it is drawn after
            // every other child of its parent.
            transform.SetAsLastSibling();
            Framework.ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().NoviceguidanceEffectAssetPath, (prefab, objs) =>
            {
                if (!prefab)
                {
                    return;
                }
                _novHandCache = prefab;
                _novHandCache.transform.SetParent(this.transform, false);
                _novHandCache.transform.SetAsLastSibling();
                // Targets the rubyBtn of GamingUIView's windView, with the same sizes as
                // SpeedUpStep1.
                Vector2 pos = Main.Instance.GamingUIView.windView.rubyBtn.transform.position;
                _novHandCache.transform.position = pos;
                _view.FocusRect0.position = pos;
                _view.FocusRect0.sizeDelta = new Vector2(263.9f, 247.5f);
                _view.FocusRect1.position = pos;
                _view.FocusRect1.sizeDelta = new Vector2(263.9f, 247.5f);
                _view.circularMask.position = pos;
                _view.circularMask.sizeDelta = new Vector2(350, 350);
                _view.circularMask.localScale = new Vector2(3, 3);
                _view.circularMask.DOScale(1, 0.5f);
                _isCreated = true;

            });
        }
    }

    private void SpeedUpStep2Check()
    {
        // Passes once WindView is gone. The queued GetView action uses no member of this
        // component, so destroying the manager does not change what it does.
        if (_isCreated && Main.Instance.TopCanvas.transform.Find("WindView") == null)
        {
            Destroy(_novHandCache);
            _novHandCache = null;
            NewPlayerStep = -1;
            DelayActionManager.Instance.AddDelayAction(new DelayBySeconds(3.5f, () =>
            {
                GetView.Create(QueueType.Normal, GetShowType.Ruby);
            }));
            Dispose();
            // The flag can still be written after Dispose because Unity destroys the GameObject
            // only at the end of the frame.
            _isCreated = false;
        }
    }

    private void BoxStep()
    {

    }

    private void BoxStepCheck()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        // Dispatches to one check per frame according to NewPlayerStep. Values with no case, such
        // as -1 after completion, do nothing. Each check tests _isCreated first, so it returns
        // without effect while its step is still delayed or loading.
        switch (NewPlayerStep)
        {
            case 1:
                Step1Check();
                break;
            case 2:
                Step2Check();
                break;
            case 3:
                Step3Check();
                break;
            case 4:
                Step4Check();
                break;
            case 5:
                Step5Check();
                break;
            case 6:
                Step6Check();
                break;
            case 7:
                Step7Check();
                break;
            case 8:
                Step8Check();
                break;
            case 9:
                Step9Check();
                break;
            case 10:
                Step10Check();
                break;
            case 11:
                Step11Check();
                break;
            case 12:
                Step12Check();
                break;
            case 13:
                Step13Check();
                break;
            case 14:
                Step14Check();
                break;
            case 15:
                Step15Check();
                break;
            case 16:
                Step16Check();
                break;
            case 17:
                Step17Check();
                break;
            case 18:
                Step18Check();
                break;
            case 19:
                Step19Check();
                break;
            case 20:
                Step20Check();
                break;
            case 21:
                Step21Check();
                break;
            case 100:
                SpeedUpStep1Check();
                break;
            case 101:
                SpeedUpStep2Check();
                break;
        }
    }
}
