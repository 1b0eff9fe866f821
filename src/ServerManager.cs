/*
 * Downloads a JSON server-post file at startup and turns it into static configuration. Start runs
 * DownloadAndParseServerPost, which builds the URL and polls the download each frame under a
 * 5-second limit. It then hands the ServerConfig, GameAds, optional Notice and ForceUpdate
 * sections to the Check methods, which write the public statics or push values into SocketManager,
 * HttpManager and the ad helpers. A timeout, a download error or any parse exception loads the
 * PreBoot scene, while success loads Login. Until the parse overwrites them, the statics keep
 * their initializer values.
 */
using UnityEngine;
using System.Collections;
using EvroLio.Utils;


public class ServerManager	:  MonoBehaviour
{
	public static string s_web_root = "http://192.168.1.201/conflict"; /// Web Server configuration: in inspector, for QA, dev, live
	public static string s_build_tag = "dev"; /// "300": 检查iOS store或 Android store的版本号
	public static string s_serverpost_tag = "dev";			/// "700": 服务器版本号，检查新服务器的部分= 新IP/端口, 更新需要使用的域名等

	public static string s_accountServerUrl;
	public static string s_gameServerUrl;
	public static string s_logServerUrl;
	
	public static bool s_adIsOpen = true;  //是否开启广告
	public static int s_videoADtime = 900;//广告播放时间间隔，单位是秒

	/// <summary>
	/// This and the four fields below it are overwritten by CheckGameADs from the GameAds section.
	/// </summary>
	public static int s_videoADtimeGameResult = 300;
	public static int s_videoADGoldStoreS = 100;
	public static int s_videoADGoldStoreE = 900;
	public static int s_videoADGoldGameReslutS = 50;
	public static int s_videoADGoldGameReslutE = 500;
	public static int s_adGameNum = 2; //连续两把退出时播放广告，2 - 100之间


	public static string s_gAdGameID = string.Empty;  //谷歌的广告ID
	public static string s_uAdGameID = string.Empty;  //unity的广告ID

	public static string s_forceUpdateUrl = string.Empty;
	public static string s_serverNoticeUrl;
	public static bool showNotice = false;
	public static string serverNoticeContent;
	public static string serverNoticeTitle;

	/// <summary>
	/// Set to true only by CheckNeedForceUpdate.
	/// </summary>
	public static bool s_needForceUpdate;		///是否强制安装新版本
	
	const int k_serverpost_time_out = 5;		///Serverpost下载，如果在指定时间内不能完成，则自动使用旧的IP/端口，
	
	/// <summary>
	/// Returns android on every device, and this value becomes the second path segment of the
	/// server-post URL.
	/// </summary>
	public static string ServerPlatform
	{
		get
		{
            return "android";
		}
	}

	public string ServerPostAddress
		/// Pattern "http://127.0.0.1/CasualArena/android/dev/v_1_1.json"
	{
		get
		{
			// With the defaults, this gives root/android/live/v_dev_dev.json followed by ? and
			// Utils.GetTimeVar(). The third segment is always live.
			string url = string.Format("{0}/{1}/{2}/v_{3}_{4}.json?{5}", s_web_root, ServerPlatform, "live", s_build_tag, s_serverpost_tag, Utils.GetTimeVar());
			return url;
		}
	}
	
	IEnumerator Start()
	{
		yield return StartCoroutine(DownloadAndParseServerPost());
	}
	
	IEnumerator DownloadAndParseServerPost()
	{
		string serverPostUrl = ServerPostAddress;
		Debug.Log("[Download] Server Post Address is " + serverPostUrl);

		WWW www = new WWW(serverPostUrl);
		float time = 0;

		// Exits when the download finishes or reports an error. The time variable sums
		// Time.deltaTime, so the 5-second limit is measured in frame time.
		while(!www.isDone && string.IsNullOrEmpty(www.error))
		{
			time += Time.deltaTime;
			if(time > k_serverpost_time_out)
			{
				Debug.LogError("[Download] Server post timed out.");
                UnityEngine.SceneManagement.SceneManager.LoadScene("PreBoot");
				yield break;
			}

			yield return null;
		}

		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("[Download] Server post www error: " + www.error);		
            UnityEngine.SceneManagement.SceneManager.LoadScene("PreBoot");
			yield break;
		}

		Debug.Log("[Download] Server post retrieved: " + www.text);
		AnalyticsWrapper.Instance.LogEvent("Serverpost retrieval success", false);
		
		try
		{
			// A missing ServerConfig or GameAds section gives a null table, and the Check method
			// then throws, which ends in the catch below.
			Hashtable htServerPost = FCJson.jsonDecode(www.text) as Hashtable;
			CheckServerConfig(htServerPost["ServerConfig"] as Hashtable);

			// 解析游戏中广告的数据
			CheckGameADs(htServerPost["GameAds"] as Hashtable);

            // Notice is the only section tested with ContainsKey; a missing ForceUpdate section is
            // handled by the null check in CheckNeedForceUpdate.
            if(htServerPost.ContainsKey("Notice"))
            {
                CheckServerNotice(htServerPost["Notice"] as Hashtable );
            }

            // SceneManager.LoadScene finishes on a later frame, so the force-update flag set below
            // is already in place when Login starts.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Login");

            if ( CheckNeedForceUpdate( htServerPost["ForceUpdate"] as Hashtable ) )
            	yield break;
		}
		catch(System.Exception e)
		{
			Debug.LogError("[Download] Error parsing server post. Error = " + e.Message);
            UnityEngine.SceneManagement.SceneManager.LoadScene("PreBoot");
		}
	}
	
	void CheckServerConfig(Hashtable serverConfig)
	{
		s_accountServerUrl = serverConfig["AccountServer"] as string;
        string gameServerAddress = serverConfig["GameServer"] as string;

        // Splits at the first colon, so host:9000 gives CurrIP host and CurrPort 9000. An address
        // with no colon gives IndexOf -1, and Substring then throws.
        int colonPos = gameServerAddress.IndexOf( ':' );
        SocketManager.Instance.CurrIP = gameServerAddress.Substring( 0, colonPos );
        SocketManager.Instance.CurrPort = int.Parse( gameServerAddress.Substring( colonPos + 1 ) );

        s_logServerUrl = serverConfig["LogServer"] as string;
        s_serverNoticeUrl = serverConfig["NoticeUrl"] as string;

		if(string.IsNullOrEmpty(s_accountServerUrl))
		{
			Debug.LogError("[server post] Account server parsing error.");
		}

        if ( string.IsNullOrEmpty( s_logServerUrl ) )
        {
            Debug.LogWarning( "[server post] Log server url is empty" );
        }

        // Runs after the empty check, so an empty account URL is logged and still assigned.
        HttpManager.Instance.serverUrl = s_accountServerUrl;
	}

	// 解析游戏广告的数据
	void CheckGameADs(Hashtable htAds)
	{
		// Only an IsOn value of 1 turns ads on. The (int) casts unbox the values, so every ad
		// column must decode as an int or parsing ends in the catch.
		s_adIsOpen = (int) htAds["IsOn"] == 1;
		s_videoADtime = (int)htAds ["VideoADTime"];
		s_adGameNum = (int)htAds ["AdGameNum"];
		s_uAdGameID = htAds["UnityAdGameID"] as string;
		s_gAdGameID = htAds["GoogleAdGameID"] as string;
		s_videoADGoldStoreS = (int)htAds ["VideoADGoldStoreS"];
		s_videoADGoldStoreE = (int)htAds ["VideoADGoldStoreE"];
		s_videoADGoldGameReslutS = (int)htAds ["VideoADGoldGameReslutS"];
		s_videoADGoldGameReslutE = (int)htAds ["VideoADGoldGameReslutE"];
		s_videoADtimeGameResult = (int)htAds ["AdGameTimeGameReslut"];

		// Called only after both IDs are read, so the helpers receive the downloaded values and
		// not the empty defaults.
		UnityAdsHelper.instance.InitADData (s_uAdGameID);
		admobdemo.instance.InitAdmob (s_gAdGameID);
	}
    /// <summary>
    /// Returns true only when IsOn is nonzero and Url is non-empty. In every other case it returns
    /// false and leaves s_needForceUpdate unchanged.
    /// </summary>
    bool CheckNeedForceUpdate (Hashtable ht )
    {
        if ( ht == null || (int)ht["IsOn"] == 0 )
            return false;

        s_forceUpdateUrl = ht["Url"] as string;

        if ( string.IsNullOrEmpty( s_forceUpdateUrl ) )
            return false;

        s_needForceUpdate = true;

        return true;
    }

    void CheckServerNotice ( Hashtable htNotice )
    {
        // The text is lowercased before the comparison, so Yes and YES also count. A missing Show
        // key makes ToLower throw.
        showNotice = ( htNotice["Show"] as string ).ToLower() == "yes";

        if ( showNotice )
        {
            // Reads the sub-table keyed by the system language string, which supplies the title
            // and content.
            Hashtable info = htNotice[ Utils.GetSystemLanguge() ] as Hashtable;
            serverNoticeTitle = info["Title"] as string;
            serverNoticeContent = info["Content"] as string;
        }
    }
}
