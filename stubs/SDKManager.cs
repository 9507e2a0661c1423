// Stand-in for the ad and analytics SDKs: no ad network here, so an ad request reports the ad watched unless AdFails is set.
using System;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    public enum AdPlaceEnum { OpenBox }
    public enum EventEnum { BoxOpen }

    static SDKManager _instance;
    public static bool HasInstance => _instance != null;
    public static SDKManager Instance => _instance;

    public bool AdFails;

    void Awake() { _instance = this; }

    public void RequestAd(AdPlaceEnum place, Action onSuccess, Action onFail)
    {
        Debug.Log("SDK ad " + place + (AdFails ? ": failed" : ": watched"));
        if (AdFails) onFail?.Invoke(); else onSuccess?.Invoke();
    }

    public void RecordEvent(EventEnum e) => Debug.Log("SDK event " + e);
}
