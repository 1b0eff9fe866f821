/*
 * Runs the boot sequence. It resets singletons, reads the channel config and op.json from
 * streaming assets one after the other, may play a CG video, then loads the launcher scene. When
 * _showMenu is set, OnGUI also draws buttons that choose a server tag and web root, or clear local
 * caches, before the launcher loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class PreBoot : MonoBehaviour
{
    private bool _showMenu;

    public const string k_preboot_scene = "PreBoot";
    public const string k_boot_scene = "Boot";
    public const string k_launcher_scene = "GameLaunch";

    private GUIStyle _buttonStyle;
    private GUIStyle _labelStyle;

    void Awake()
    {
        Localization.language = Utils.GetSystemLanguge();
    }

    /// <summary>
    /// Each coroutine is awaited before the next step, so the channel info and the web root are
    /// both set before the feature checks and before the launcher scene loads.
    /// </summary>
    IEnumerator Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;

        ClearSingletons();

        yield return StartCoroutine(SetChannelInfo());
        yield return StartCoroutine(ParseWebRoot());

        if (U8SDKInterface.Instance.SupportFeature("PlayCGVideo"))
        {
            // The video plays on first launch, while the pref is still empty, and after that only
            // if the channel supports PlayCGVideoEveryTime. The pref is marked even when cg.mp4 is
            // absent.
            if (PlayerPrefs.GetString("PlayCGVideo") == string.Empty || U8SDKInterface.Instance.SupportFeature("PlayCGVideoEveryTime"))
            {
                PlayerPrefs.SetString("PlayCGVideo", "Had");

                if (Utils.IfStreamingFileExists("cg.mp4"))
                {
                    Handheld.PlayFullScreenMovie("cg.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
                }
            }
        }

        SceneManager.LoadScene(k_launcher_scene);
    }

    IEnumerator SetChannelInfo()
    {
        string url = Utils.GetStreamingAssetUrl("ChannelConfig.json");
        using (WWW www = new WWW(url))
        {
            while (string.IsNullOrEmpty(www.error) && !www.isDone)
            {
                yield return null;
            }

            U8SDKInterface.Instance.SetChannelInfo(www.text);
        }
        yield return null;
    }

    void OnGUI()
    {
        // Shows nothing for the first second after the scene loads.
        if (!_showMenu || Time.timeSinceLevelLoad < 1f)
        {
            return;
        }
        if (_buttonStyle == null)
        {
            _buttonStyle = new GUIStyle(GUI.skin.button);
            _buttonStyle.fontSize = 24;

            _labelStyle = new GUIStyle(GUI.skin.label);
            _labelStyle.fontSize = 24;
        }

        // Screen sizes are ints, so this is integer division: at 1280x720, buttonWidth is 1260/3 =
        // 420 and buttonHeight is 720/7 - 10 = 102 - 10 = 92.
        float buttonWidth = (Screen.width - 20) / 3;
        float buttonHeight = Screen.height / 7 - 10;

        GUILayout.BeginArea(new Rect(buttonWidth / 2 - 10, buttonHeight, buttonWidth, Screen.height - buttonHeight * 2));
        GUILayout.BeginVertical();

        // Each button sets some server settings and loads the launcher. This one keeps what
        // ParseWebRoot set, the next changes only the tag, and the last two set both web root and
        // tag.
        if (GUILayout.Button("内网 (220)", _buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
        {
            // 内网220
            SceneManager.LoadScene(k_launcher_scene);
            return;
        }

        if (GUILayout.Button("表妹", _buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
        {
            ServerManager.s_serverpost_tag = "biaomei";
            SceneManager.LoadScene(k_launcher_scene);
            return;
        }

        if (GUILayout.Button("外网金山云", _buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
        {
            ServerManager.s_web_root = "http://203.0.113.10/conflict";
            ServerManager.s_serverpost_tag = "ksyun";
            SceneManager.LoadScene(k_launcher_scene);
            return;
        }

        if (GUILayout.Button("海外亚马逊", _buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
        {
            ServerManager.s_web_root = "http://overseas-server.example/conflict";
            ServerManager.s_serverpost_tag = "aws";
            SceneManager.LoadScene(k_launcher_scene);
            return;
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(Screen.width - buttonWidth * 1.5f - 10, buttonHeight, (Screen.width - 30) / 2, Screen.height - buttonHeight * 2));
        GUILayout.BeginVertical();

        GUILayout.EndVertical();
        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(Screen.width / 4, Screen.height - buttonHeight, Screen.width - 30, buttonHeight));
        GUILayout.BeginVertical();

        // Also deletes the PlayCGVideo pref, so the video plays again on the next boot.
        if (GUILayout.Button("Clean Local Cache", _buttonStyle, GUILayout.Width(Screen.width / 2), GUILayout.Height(buttonHeight)))
        {
            PlayerPrefs.DeleteAll();
            Caching.ClearCache();
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Resets the SDK interface and destroys these singletons before any channel or server data is
    /// loaded.
    /// </summary>
    private void ClearSingletons()
    {
        U8SDKInterface.Instance.Reset();
        Utils.DestroySingleton<UmengManager>();
        Utils.DestroySingleton<U8SDKCallback>();
        Utils.DestroySingleton<GameLauncher>();
    }

    IEnumerator ParseWebRoot()
    {
        string url = Utils.GetStreamingAssetUrl("op.json");
        using (WWW www = new WWW(url))
        {
            while (string.IsNullOrEmpty(www.error) && !www.isDone)
            {
                yield return null;
            }

            // op.json must decode to an object whose ServerPostTag and Url entries become
            // ServerManager's tag and web root.
            Hashtable ht = EvroLio.Utils.FCJson.jsonDecode(www.text) as Hashtable;
            ServerManager.s_serverpost_tag = ht["ServerPostTag"] as string;
            ServerManager.s_web_root = ht["Url"] as string;
        }
    }
}
