using UnityEngine;

// The parking grid: child 1 holds the rows, each row two slots.
public class CarGrid : MonoBehaviour
{
    void Awake()
    {
        for (int i = 0; i < Main.Instance.GamePlayer.CarMgr.AllCars.Length; i++)
            GetItemViewByIndex(i).index = i;
    }

    public CarItemView GetItemViewByIndex(int i)
    {
        return transform.GetChild(1).GetChild(i / 2).GetChild(i % 2).GetComponent<CarItemView>();
    }
}
