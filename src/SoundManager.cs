/*
 * Plays audio on three separate AudioSources: background music, general effects, and a running
 * sound. Clips load from Resources by path once and are cached in _soundDict. Each Play method
 * works only for names already generated, and the GenerateAndPlay methods do both steps. The
 * running-sound channel keeps a flag, so repeated play calls don't restart it until
 * StopAudioPlayerRunSFX clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    /// <summary>
    /// Keyed by Resources path. An entry holds null if Resources.Load found no clip, and the Play
    /// methods would then assign that null clip.
    /// </summary>
    private Dictionary<string, AudioClip> _soundDict = new Dictionary<string, AudioClip>();

	public AudioSource bgAudioSource;

    public AudioSource sfxAudioSource;

    public AudioSource sfxAudioPlayerRunSource;

    /// <summary>
    /// Set only once a run clip is actually started, and cleared only by StopAudioPlayerRunSFX.
    /// </summary>
    private bool isPlayPlayerRunAudio;

	void Start () {
	
	}
    /// <summary>
    /// Generates the audio clip.
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void GenerateAudioClip(string audioName)
    {
        // Only the exact empty string is rejected. A null name passes this check and reaches
        // ContainsKey, which throws ArgumentNullException.
        if (audioName == string.Empty)
            return;
        // A name is loaded on its first request only, so later calls reuse the cached clip.
        if (!_soundDict.ContainsKey(audioName))
        {
            AudioClip audio = (AudioClip)Resources.Load(audioName, typeof (AudioClip));
            _soundDict.Add(audioName, audio);
        }
    }

    #region BGM
    /// <summary>
    /// Generates the and play auido BGM.
    /// </summary>
    /// <param name="audioName">音效名称</param>
    public void GenerateAndPlayAudioBGM(string audioName)
    {
        if (audioName == string.Empty)
            return;
        GenerateAudioClip(audioName);
        PlayAudioBGM(audioName);
    }

    public void PlayAudioBGM(string audioName)
    {
        if (audioName == string.Empty)
            return;
        if (_soundDict.ContainsKey(audioName))
        {
            // Replacing the clip on the single BGM source cuts off whatever track was playing.
            bgAudioSource.clip = _soundDict[audioName];
            bgAudioSource.Play();
        }
    }

    public void PauseAudioBGM()
    {
        bgAudioSource.Pause();
    }

    public void StopAuioBGM()
    {
        bgAudioSource.Stop();
    }

    #endregion

    #region  other Sound Effect

    public void GenerateAndPlayAudioSFX(string audioName)
    {
        if (audioName == string.Empty)
            return;
        GenerateAudioClip(audioName);
        PlayAudioSFX(audioName);
    }

    public void PlayAudioSFX(string audioName)
    {
        if (audioName == string.Empty)
            return;
        if (_soundDict.ContainsKey(audioName))
        {
            // All effects share one source, so a new effect stops the one still playing.
            sfxAudioSource.clip = _soundDict[audioName];
            sfxAudioSource.Play();
        }
    }

    public void PauseAudioSFX()
    {
        sfxAudioSource.Pause();
    }

    public void StopAudioSFX()
    {
        sfxAudioSource.Stop();
    }

    #endregion

    #region playerRunSound
    public void GenerateAndPlayAudioPlayerRunSFX(string audioName)
    {
        if (audioName == string.Empty)
            return;
        GenerateAudioClip(audioName);
        PlayAudioPlayerRunSFX(audioName);
    }

    public void PlayAudioPlayerRunSFX(string audioName)
    {
        if (audioName == string.Empty)
            return;
        // While the flag is set, further calls are ignored even for a different name. The current
        // run sound keeps playing without restarting.
        if (!isPlayPlayerRunAudio)
        {
            if (_soundDict.ContainsKey(audioName))
            {
                isPlayPlayerRunAudio = true;
                sfxAudioPlayerRunSource.clip = _soundDict[audioName];
                sfxAudioPlayerRunSource.Play();
            }
        }          
    }

    public void PauseAudioPlayerRunSFX()
    {
        // Pausing leaves the flag set, so PlayAudioPlayerRunSFX cannot resume the source until
        // StopAudioPlayerRunSFX runs.
        sfxAudioPlayerRunSource.Pause();
    }

    public void StopAudioPlayerRunSFX()
    {
        // Skipped when the flag is clear, so Stop only acts on playback that PlayAudioPlayerRunSFX
        // started.
        if (!isPlayPlayerRunAudio)
            return;
        isPlayPlayerRunAudio = false;
        sfxAudioPlayerRunSource.Stop();
    }

    #endregion
}
