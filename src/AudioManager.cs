/*
 * A lazily created singleton owning two AudioSources: a looping one for background music and one
 * for overlapping one-shot effects. Clips are loaded from Resources by path, and a path that loads
 * no clip is ignored without error.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;
    public static AudioManager Instance
    {
        get
        {
            if (!_instance)
                _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
            return _instance;
        }
    }

    public AudioSource BGM;
    AudioSource _sound;

    void Awake()
    {
        // Awake also sets _instance, so a manager created any other way still becomes the one that
        // Instance returns.
        _instance = this;
        BGM = gameObject.AddComponent<AudioSource>();
        BGM.loop = true;
        _sound = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBGM(string path)
    {
        var clip = Resources.Load<AudioClip>(path);
        if (!clip)
            return;
        BGM.clip = clip;
        BGM.Play();
    }

    public void StopAllBGM()
    {
        BGM.Stop();
    }

    public void PlaySound(string path)
    {
        var clip = Resources.Load<AudioClip>(path);
        if (clip)
            _sound.PlayOneShot(clip);
    }
}
