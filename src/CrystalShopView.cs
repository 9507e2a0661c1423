using UnityEngine;
using UnityEngine.UI;

// Gem shop window (gem packs and billing are not part of this code).
public class CrystalShopView : MonoBehaviour
{
    public static void Create(Transform parent)
    {
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/CrystalShopView", (go, objs) => go.transform.SetParent(parent, false));
    }

    void Awake()
    {
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
    }
}
