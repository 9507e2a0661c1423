using UnityEngine;

public class AnimTimeCurve : MonoBehaviour
{
    // Five turns of the wheel in four seconds, slowing down to the end.
    public AnimationCurve _curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 810), new Keyframe(2.5f, 1530), new Keyframe(4, 1800));
}
