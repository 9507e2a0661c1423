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
        var dim = transform.Find("Dim");
        if (dim == null)
        {
            dim = new GameObject("Dim").transform;
            dim.SetParent(transform, false);
            ((RectTransform)dim).sizeDelta = new Vector2(1080, 1920);
            dim.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        }
        _dim = dim.gameObject;
        _dim.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void EnableMask() { _dim.SetActive(true); }

    public void DisableMask() { _dim.SetActive(false); }
}
