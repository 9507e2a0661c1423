using UnityEngine;

/// <summary>
/// Config asset holding two asset paths and an update address.
/// </summary>
public class GameInfo : ScriptableObject
{
    public string BoxViewAssetPath;
    public string NoviceguidanceEffectAssetPath;
    public string HotUpdateURL;
}
