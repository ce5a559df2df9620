/*
 * Plays clips loaded by name from Resources/Sounds and controls loudness through exposed
 * parameters of the GeneralMixer asset. Effects play as one-shots on the main camera's
 * AudioSource, while music gets its own AudioSource on this object for each clip name. Muting
 * drops the master volume to -80 dB, the mixer's floor; the mute state is saved to PlayerPrefs on
 * quit and restored in Begin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Audio;

public class SoundManager : BaseManager<SoundManager>
{
    Dictionary<string, AudioSource> dic_audioSources;
    Dictionary<string, AudioClip> _dicSounds;

    AudioListener _audioListener;

    [SerializeField]
    AudioSource _sfxSource; //El de la cámara

    AudioMixer audioMixer;

    public bool isSoundMute;

    const float minVolume = -80f;

    float sfxVolume;
    float musicVolume;

    AudioMixerGroup masterGroup;
    AudioMixerGroup musicGroup;
    AudioMixerGroup fxsGroup;

    public override void Begin()
    {
        audioMixer = Resources.Load<AudioMixer>("GeneralMixer");

        // The mixer must contain groups matching these names, because indexing [0] throws on an
        // empty result.
        fxsGroup = audioMixer.FindMatchingGroups("FXS")[0];
        musicGroup = audioMixer.FindMatchingGroups("Music")[0];



        dic_audioSources = new Dictionary<string, AudioSource>();

        _dicSounds = new Dictionary<string, AudioClip>();

        _audioListener = Camera.main.GetComponent<AudioListener>();
        _sfxSource = Camera.main.GetComponent<AudioSource>();

        AudioClip[] wavSounds = Resources.LoadAll<AudioClip>("Sounds");
        foreach (var sound in wavSounds)
        {
            // Dictionary.Add throws if two clips share the same name.
            _dicSounds.Add(sound.name, sound);
        }

        //Config
        if (PlayerPrefs.HasKey("SoundValue"))
        {
            int _soundValue = PlayerPrefs.GetInt("SoundValue");
            if (_soundValue == 0)
                isSoundMute = false;
            else
                isSoundMute = true;

            Mute(isSoundMute);

        }

    }
    public void Mute(bool mute)
    {
        isSoundMute = mute;

        if (mute)
        {
            audioMixer.SetFloat("Volume Master", minVolume);
        }
        else
        {
            audioMixer.SetFloat("Volume Master", 0);
        }
    }

    /// <summary>
    /// Only two levels exist: -80 dB when off and 0 dB, the mixer's unchanged level, when on.
    /// SetVolumeMusic works the same way.
    /// </summary>
    public void SetVolumeFX(bool turnOn = true)
    {
        if (!turnOn)
        {
            audioMixer.SetFloat("Volume FXS", minVolume);

        }
            
        else
            audioMixer.SetFloat("Volume FXS", 0f);
    }

    public void SetVolumeMusic(bool turnOn=true)
    {
        if (!turnOn)
            audioMixer.SetFloat("Volume Music", minVolume);
        else
            audioMixer.SetFloat("Volume Music", 0f);
    }
    /// <summary>
    /// Music plays on one AudioSource per clip name, added on its first call, and it always loops,
    /// whatever hasLoop says.
    /// </summary>
    public void PlaySoundInCamera(string clipName, bool isFx, bool hasLoop = false)
    {
        // An unknown name is ignored silently.
        if (!_dicSounds.ContainsKey(clipName))
        {
            return;
        }

        AudioClip _audioToPlay;
        _dicSounds.TryGetValue(clipName, out _audioToPlay);


        if (isFx)
        {
            _sfxSource.PlayOneShot(_audioToPlay);
        }
        else
        {
            AudioSource _newAudioSource;
            if (!dic_audioSources.TryGetValue(clipName, out _newAudioSource))
            {
                _newAudioSource = gameObject.AddComponent<AudioSource>();
                dic_audioSources.Add(clipName, _newAudioSource);
            }
            _newAudioSource.clip = _audioToPlay;
            _newAudioSource.loop = true;
            _newAudioSource.Play();
        }


    }

    /// <summary>
    /// Returns the clip for the name, or null when it is unknown, without playing anything.
    /// </summary>
    public AudioClip Play(string clipName)
    {
        AudioClip _audioToPlay = null;
        if (!_dicSounds.ContainsKey(clipName))
        {
            return _audioToPlay;
        }

        _dicSounds.TryGetValue(clipName, out _audioToPlay);
        return _audioToPlay;
    }

    /// <summary>
    /// Writes the mute state in the format that Begin reads back.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (isSoundMute)
            PlayerPrefs.SetInt("SoundValue", 1);
        else
            PlayerPrefs.SetInt("SoundValue", 0);
        PlayerPrefs.Save();

    }
}
