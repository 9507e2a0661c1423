/*
 * Routes sound playback by path to the AudioManager singleton.
 */
namespace Framework
{
    public static class AudioBridge
    {
        public static void Play(string path)
        {
            AudioManager.Instance.PlaySound(path);
        }
    }
}
