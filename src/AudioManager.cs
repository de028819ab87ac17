/*
 * Plays sound effects and music clips loaded from Resources by path, through a single lazily
 * created instance that survives scene loads. Effects share one source with overlapping one-shots,
 * background music uses a second source, and each music path gets a source of its own, kept in a
 * dictionary for later stops. Awake sets the global volume from the saved sound setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sounds and music of every page from clips in Resources, by path. It survives scene loads
/// and applies the saved sound setting when it is created.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_Instance;

    private AudioSource m_SoundSource;
    private AudioSource m_BgSource;
    private readonly Dictionary<string, AudioSource> m_MusicSources = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            // The first call creates the object, marks it to survive scene loads and adds the
            // component; later calls return the same instance.
            if (!m_Instance)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        m_SoundSource = gameObject.AddComponent<AudioSource>();
        m_BgSource = gameObject.AddComponent<AudioSource>();
        // A saved "audio" of 0 mutes everything; any other value, or none saved (default 1), gives
        // full volume.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1) == 0 ? 0 : 1;
    }

    private AudioClip Load(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            Debug.Log("AudioClip not found: " + path);
        }
        return clip;
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        // A positive delay runs a coroutine on this component that calls back here with no delay
        // once the wait ends.
        if (delay > 0)
        {
            StartCoroutine(PlaySoundLater(path, volume, delay));
            return;
        }
        AudioClip clip = Load(path);
        if (clip != null)
        {
            // PlayOneShot lets overlapping effects share one source without cutting each other
            // off.
            m_SoundSource.PlayOneShot(clip, volume);
        }
    }

    private IEnumerator PlaySoundLater(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundEffect(path, volume);
    }

    /// <summary>
    /// Each path plays on its own source and is not started again while it is still playing.
    /// </summary>
    public void PlayMusic(string path, float volume = 1, bool loop = false, bool flag = false)
    {
        AudioSource source;
        // A source is created and cached the first time a path is seen, even when its clip failed
        // to load; later calls with that path reuse it and do not load again.
        if (!m_MusicSources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Load(path);
            m_MusicSources[path] = source;
        }
        // A path that is already playing is not restarted, so loop and volume apply only when
        // playback starts.
        if (source.clip == null || source.isPlaying)
        {
            return;
        }
        source.loop = loop;
        source.volume = volume;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        // An unknown path is ignored.
        if (m_MusicSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void PlayBgMusic(AudioClip clip, bool loop = true, float volume = 1)
    {
        // A null clip leaves the current background music playing; any other clip replaces it and
        // starts again, even if it is the same clip.
        if (clip == null)
        {
            return;
        }
        m_BgSource.clip = clip;
        m_BgSource.loop = loop;
        m_BgSource.volume = volume;
        m_BgSource.Play();
    }
}
