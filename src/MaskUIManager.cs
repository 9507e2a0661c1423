/*
 * A singleton on the Mask layer holding one hidden 1080x1920 overlay at 60% black. EnableMask and
 * DisableMask only toggle that overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskUIManager : MonoBehaviour
{
    public static MaskUIManager Instance { get; private set; }
    public static bool HasInstance { get { return Instance != null; } }

    GameObject _dim;

    void Awake()
    {
        Instance = this;
        _dim = new GameObject("Dim");
        _dim.transform.SetParent(transform, false);
        ((RectTransform)_dim.transform).sizeDelta = new Vector2(1080, 1920);
        _dim.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        _dim.SetActive(false);
    }

    void OnDestroy()
    {
        // Clears Instance only when it still points here, so a newer instance survives the
        // destruction of an older one.
        if (Instance == this)
            Instance = null;
    }

    public void EnableMask() { _dim.SetActive(true); }

    public void DisableMask() { _dim.SetActive(false); }
}
