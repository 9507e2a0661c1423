/*
 * Loads the construction-funds exchange window under a given parent. Each click on its exchange
 * button adds one DHB to the player, and its close button destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

// Exchange window for construction funds (DHB), opened from the DHB bar.
public class ConstructionFundsUI : MonoBehaviour
{
    public static void Create(Transform parent)
    {
        // Passing false keeps the prefab's local layout relative to the new parent instead of its
        // world position.
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/ConstructionFundsUI", (go, objs) => go.transform.SetParent(parent, false));
    }

    void Awake()
    {
        transform.Find("exchangeBtn").GetComponent<Button>().onClick.AddListener(() => Main.Instance.GamePlayer.DHB++);
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
    }
}
