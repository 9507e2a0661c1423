using UnityEngine;

// The guide's overlay: a circular mask and two focus rects that frame the current target.
public class NewGuideView : MonoBehaviour
{
    public RectTransform circularMask;
    public RectTransform FocusRect0;
    public RectTransform FocusRect1;

    void Awake()
    {
        circularMask = transform.Find("circularMask") as RectTransform;
        FocusRect0 = transform.Find("FocusRect0") as RectTransform;
        FocusRect1 = transform.Find("FocusRect1") as RectTransform;
    }
}
