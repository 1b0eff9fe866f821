/*
 * A water trigger. While inside, the local player moves at the moveSpeed_water config percentage
 * with a river run sound. On exit, speed returns to 1.0 and the normal run sound resumes. The wave
 * effect is toggled for any role that enters or leaves.
 */
using UnityEngine;

public class River : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            if (role == GameMain.Instance.localPlayerActor)
            {
                // Only the local player's speed and sound change; other roles just get the wave
                // effect below.
                GameMain.Instance.localPlayerActor.roleData.MoveSpeedPercent = (float)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("moveSpeed_water");
                // The running sound is stopped before the new one starts, so only one run loop
                // plays.
                Singleton<SoundManager>.Instance.StopAudioPlayerRunSFX();
                Singleton<SoundManager>.Instance.GenerateAndPlayAudioPlayerRunSFX("Audio/sfx/player_run_river");//角色移动到水里
            }

            if (role.wave != null)
            {
                role.wave.SetActive(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            if (role == GameMain.Instance.localPlayerActor)
            {
                GameMain.Instance.localPlayerActor.roleData.MoveSpeedPercent = 1.0f;
                Singleton<SoundManager>.Instance.StopAudioPlayerRunSFX();
                Singleton<SoundManager>.Instance.GenerateAndPlayAudioPlayerRunSFX("Audio/sfx/player_run");//角色移动到岸上
            }

            if (role.wave != null)
            {
                role.wave.SetActive(false);
            }
        }
    }
}
