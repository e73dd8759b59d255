// Stand-in for ClockStone's Audio Toolkit (AudioController, AudioObject): no sound device is rebuilt;
// it keeps what is playing per category, the category volumes and the current music, so that the game's
// read-backs (GetCurrentMusic, IsPlaying, GetCategoryVolume) answer from what was played.
// The game's own AudioSubItemType / AudioPickSubItemMode enums are not declared here.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
    public string audioID { get; private set; }
    public string category { get; private set; }
    public float volume { get; private set; }
    public bool IsPaused { get; internal set; }

    public AudioObject(string id, string categoryName, float itemVolume)
    {
        audioID = id;
        category = categoryName;
        volume = itemVolume;
    }
}

public class AudioController : MonoBehaviour
{
    // Items have no category setup here: plain sounds go to SFX, music to BGM, ambience to AMB.
    private const string SoundCategory = "SFX";
    private const string MusicCategory = "BGM";
    private const string AmbienceCategory = "AMB";

    private static readonly Dictionary<string, List<AudioObject>> m_playing = new Dictionary<string, List<AudioObject>>();
    private static readonly Dictionary<string, float> m_categoryVolumes = new Dictionary<string, float>();
    private static AudioObject m_currentMusic;

    public static AudioObject Play(string audioID)
    {
        return Record(audioID, SoundCategory, 1f);
    }

    public static AudioObject PlayVoice(string category, string audioID)
    {
        return Record(audioID, category, 1f);
    }

    public static AudioObject PlayAmbienceSound(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        return Record(audioID, AmbienceCategory, volume);
    }

    public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        StopMusic();
        m_currentMusic = Record(audioID, MusicCategory, volume);
        return m_currentMusic;
    }

    public static AudioObject GetCurrentMusic()
    {
        return m_currentMusic;
    }

    public static bool IsPlaying(string audioID)
    {
        foreach (List<AudioObject> list in m_playing.Values)
        {
            if (list.Exists(o => o.audioID == audioID))
            {
                return true;
            }
        }
        return false;
    }

    // Fades are not timed here: a stop or volume change takes effect at once.
    public static bool StopMusic(float fadeOut = 0f)
    {
        if (m_currentMusic == null)
        {
            return false;
        }
        Stop(m_currentMusic.audioID);
        return true;
    }

    public static bool Stop(string audioID, float fadeOut = 0f)
    {
        bool stopped = false;
        foreach (List<AudioObject> list in m_playing.Values)
        {
            stopped |= list.RemoveAll(o => o.audioID == audioID) > 0;
        }
        if (m_currentMusic != null && m_currentMusic.audioID == audioID)
        {
            m_currentMusic = null;
        }
        return stopped;
    }

    public static void StopCategory(string category, float fadeOut = 0f)
    {
        m_playing.Remove(category);
        if (m_currentMusic != null && m_currentMusic.category == category)
        {
            m_currentMusic = null;
        }
    }

    public static void StopAll(float fadeOut = 0f)
    {
        m_playing.Clear();
        m_currentMusic = null;
    }

    public static void PauseCategory(string category, float fadeOut = 0f)
    {
        SetPaused(category, true);
    }

    public static void UnpauseCategory(string category, float fadeIn = 0f)
    {
        SetPaused(category, false);
    }

    public static void SetCategoryVolume(string category, float volume, float fadeTime = 0f)
    {
        m_categoryVolumes[category] = volume;
    }

    public static float GetCategoryVolume(string category)
    {
        float volume;
        return m_categoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
    }

    // The same item played again in a category replaces its earlier entry, so the record stays bounded.
    private static AudioObject Record(string audioID, string category, float volume)
    {
        List<AudioObject> list;
        if (!m_playing.TryGetValue(category, out list))
        {
            list = new List<AudioObject>();
            m_playing[category] = list;
        }
        list.RemoveAll(o => o.audioID == audioID);
        AudioObject audio = new AudioObject(audioID, category, volume);
        list.Add(audio);
        return audio;
    }

    private static void SetPaused(string category, bool paused)
    {
        List<AudioObject> list;
        if (m_playing.TryGetValue(category, out list))
        {
            list.ForEach(o => o.IsPaused = paused);
        }
    }
}
