/*
 * Adds one AudioSource per clip to its own object in Awake and keys it by the clip's array index
 * cast to AudioType. Playing music or effects goes through PlaySfx, which checks DataCtrl's
 * soundOff, while stop, pause and resume act on the source directly without that check.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One AudioSource per AudioType. Nothing starts while sound is off (soundOff 1).
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    private static AudioCtrl sInstance;
    public static AudioCtrl Instance
    {
        get { return sInstance; }
    }

    /// <summary>
    /// The clips in AudioType order.
    /// </summary>
    public AudioClip[] clips;

    private Dictionary<AudioType, AudioSource> sources = new Dictionary<AudioType, AudioSource>();

    void Awake()
    {
        sInstance = this;
        for (int i = 0; i < clips.Length; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clips[i];
            // Only the two background-music types loop.
            source.loop = ((AudioType)i == AudioType.BGMNORMAL || (AudioType)i == AudioType.BGMBOSS);
            sources[(AudioType)i] = source;
        }
    }

    public void PlaySfx(AudioType type)
    {
        if (DataCtrl.Instance.soundOff == 1)
        {
            return;
        }
        sources[type].Play();
    }

    public void StopSfx(AudioType type)
    {
        sources[type].Stop();
    }

    public void PlayBgm(AudioType type)
    {
        // Music goes through the same soundOff check as effects.
        PlaySfx(type);
    }

    public void PauseBgm(AudioType type)
    {
        sources[type].Pause();
    }

    public void ResumeBgm(AudioType type)
    {
        sources[type].UnPause();
    }

    public void StopBgm()
    {
        sources[AudioType.BGMNORMAL].Stop();
        sources[AudioType.BGMBOSS].Stop();
    }
}
