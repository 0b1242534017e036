/*
 * Plays background music through one assigned AudioSource, and plays one-shot or looping effects
 * through AudioSources created on the fly. Effect clips come from a preload cache, or GameManage
 * loads them on each call. One shared effect volume scales every effect played by name.
 */
using ZalvaLor;
using UnityEngine;
using System.Collections.Generic;

public class SoundManage : Singleton<SoundManage>
{
    private const string ResourcePath = "Audio/";

    bool _isMusicOn;
    bool _isSoundOn;

    public AudioSource _bgmAudioSource;

    Dictionary<string, AudioClip> _soundDic = new Dictionary<string, AudioClip>();

    float _soundVolume = 1;

    /// <summary>
    /// Only the first instance registers itself and survives scene loads; later copies stay alive
    /// but do not become the instance.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            Singleton<SoundManage>.instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    #region 音乐音量控制

    public void PlayBGMusic()
    {
        _bgmAudioSource.Play();
    }

    public void StopBGMusic()
    {
        _bgmAudioSource.Stop();
    }

    public void UpdateBGMusicVolume(float volume)
    {
        _bgmAudioSource.volume = volume;
    }
    #endregion
    #region 音效音量控制

    public void UpdateSoundVolume(float volume)
    {
        _soundVolume = volume;
    }

    public void PlaySound(string soundName)
    {
        AudioClip _soundAC = GetAudioClip(soundName);
        PlaySound(_soundAC, _soundVolume, soundName);
    }

    // 加上一个增益, 音量和gain的相乘
    public void PlaySound(string soundName, float gain)
    {
        AudioClip _soundAC = GetAudioClip(soundName);
        // The gain multiplies the shared volume, so 0.8 * 0.5 plays at 0.4.
        PlaySound(_soundAC, _soundVolume * gain, soundName);
    }

    public void PlaySound(AudioClip audio, float volume, string name = "sound", float pitch = 1.0f, bool loop = false)
    {
        if (audio == null) return;
        // Each effect gets its own child GameObject, named after the sound, so overlapping sounds
        // don't cut each other off.
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = transform;
        AudioSource _soundAudioSource = gameObject.AddComponent<AudioSource>();
        _soundAudioSource.playOnAwake = false;
        _soundAudioSource.clip = audio;
        _soundAudioSource.volume = volume;
        _soundAudioSource.loop = loop;
        _soundAudioSource.pitch = pitch;
        _soundAudioSource.Play();
        // A non-looping source is destroyed one second after its clip's length. Looping ones stay
        // under this object until something else destroys them.
        if (!loop)
        {
            Destroy(gameObject, audio.length + 1);
        }
    }

    #endregion
    AudioClip GetAudioClip(string soundName)
    {
        if (_soundDic.ContainsKey(soundName))
        {

            return _soundDic[soundName];
        }
        // A clip that was not preloaded is loaded again on every call and is not added to the
        // cache.
        return GameManage.Instance.LoadAudio(ResourcePath + soundName);
    }
    #region utils
    /// <summary>
    /// 预加载音效
    /// </summary>
    /// <param name="audioName"></param>
    public void PreloadAudio(string audioName)
    {
        if (_soundDic.ContainsKey(audioName))
        {
            return;
        }
        AudioClip audio = GameManage.Instance.LoadAudio(ResourcePath + audioName);
        if (audio != null)
        {
            _soundDic.Add(audioName, audio);
        }
    }

    #endregion
}
