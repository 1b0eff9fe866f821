/*
 * On Start, plays audioName through SoundManager as BGM under "Audio/" or as an effect under
 * "Audio/sfx/". Nothing plays when no SoundManager instance exists.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour
{

    public string audioName;
    public bool isBgm = true;
	// Use this for initialization
	void Start () {
        if (Singleton<SoundManager>.Instance != null)
        {
            if (isBgm)
                Singleton<SoundManager>.Instance.GenerateAndPlayAudioBGM("Audio/" + audioName);
            else
                Singleton<SoundManager>.Instance.GenerateAndPlayAudioSFX("Audio/sfx/" + audioName);
        }
	    
	}

}
