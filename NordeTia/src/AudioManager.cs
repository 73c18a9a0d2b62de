using UnityEngine;

/// <summary>
/// 声音管理: one kept object that plays the music (isBgOn) and the sound effects (isYxOn),
/// their clips loaded from Resources. Each sound gets its own AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager instance;

    //背景音乐开关
    public bool isBgOn = true;
    //音效开关
    public bool isYxOn = true;

    AudioSource bg;

    /// <summary>
    /// The one AudioManager, created on a GameObject kept across scenes the first time.
    /// </summary>
    public static AudioManager Instantiate()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AudioManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AudioManager>();
        }
        return instance;
    }

    public AudioSource Play(string path)
    {
        return Play(path, false);
    }

    /// <summary>
    /// Plays a sound effect and gives its source, or null when effects are off or the clip is missing.
    /// </summary>
    public AudioSource Play(string path, bool loop)
    {
        if (!isYxOn)
        {
            return null;
        }
        return NewSource(path, loop);
    }

    /// <summary>
    /// Replaces the background music with a looping clip; with music off it only stops the old one.
    /// </summary>
    public void PlayBG(string path)
    {
        StopBG();
        if (isBgOn)
        {
            bg = NewSource(path, true);
        }
    }

    public void StopBG()
    {
        if (bg != null)
        {
            bg.Stop();
            Destroy(bg);
            bg = null;
        }
    }

    AudioSource NewSource(string path, bool loop)
    {
        AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        if (clip == null)
        {
            return null;
        }
        AudioSource src = gameObject.AddComponent<AudioSource>();
        src.clip = clip;
        src.loop = loop;
        src.Play();
        return src;
    }
}
