/*
 * Plays clips through a growing pool of AudioSources on this GameObject, honoring a sound on/off
 * setting persisted in PlayerPrefs.
 */
using System.Collections.Generic;
using System;
using UniRx;
using UnityEngine;

public class SoundController : SingletonMono<SoundController>
{
    private const String PrefKeySoundOn = "Settings_SoundOn";

    public BoolReactiveProperty SoundOn = new BoolReactiveProperty(true);
    private List<AudioSource> _sources = new List<AudioSource>();


    protected void Start()
    {
        // Loading before subscribing matters: Subscribe emits the current value at once, and
        // otherwise it would save true over a stored off setting.
        SoundOn.Value = PlayerPrefs.GetInt(PrefKeySoundOn, 1) == 1;

        SoundOn.Subscribe( v => PlayerPrefs.SetInt(PrefKeySoundOn, v ? 1 : 0));
    }

    public void PlaySound(AudioClip audioClip, float pitch = 1.0f)
    {
        if(!SoundOn.Value || audioClip == null)
        {
            return;
        }

        var source = GetAvailableSource();

        source.pitch = pitch;
        source.PlayOneShot(audioClip);
    }

    private AudioSource GetAvailableSource()
    {
        // Reuses an idle source and adds a new one only when every pooled source is playing.
        AudioSource source = _sources.Find(s => !s.isPlaying);
        if(!source){
            source = gameObject.AddComponent<AudioSource>();
            _sources.Add(source);
        }
        return source;
    }
}
