/// <summary>
/// Maps a few fixed audio indices to Resources paths; any other index gives null.
/// </summary>
public static class AudioAssetInfo
{
    public static string GetLoadPathFromIndex(int index)
    {
        switch (index)
        {
            case 2: return "Audio/click";
            case 5: return "Audio/speedup";
            case 6: return "Audio/bgm";
            default: return null;
        }
    }
}
