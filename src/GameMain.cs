/*
 * Runs one battle-royale match scene: it spawns the local player and the AI robots, lays out
 * pickup items and poison-ring centres, keeps the HUD up to date, and decides when the match ends.
 * Awake builds the robot name list and chooses offline AI mode when there is no room or only one
 * player; Start then calls InitData, which spawns the player, before the AI setup that needs the
 * player's id and the shuffled spawn slots. Every layout step draws from System.Random seeded with
 * PlayerData.randomSeed, so clients that share the seed get the same spawns, items and rings.
 * Online, map changes run locally and are then sent to other clients by Photon RPC, with dropped
 * items routed through the master client so that it alone hands out cell ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Photon;
using System;
using UnityEngine.SceneManagement;
using EvroLio.RuntimeDataProtection;

/// <summary>
/// Scene controller that other components reach through Instance; it holds the shared dictionaries
/// of actors and map items that the RPC handlers read and change.
/// </summary>
public class GameMain : Photon.MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter on first use.
	/// </summary>
	private static GameMain _instance;

	public GameObject uiRoot;
	public Transform playerRoot;
	public GameObject btnClose;
	public GameResult_NGUI gameResult;
	public GameObject goodsRoot;
	public GameObject poisonEffect;
	public GameObject bulletRoot;
	public GameObject killTipsRoot;
	public GameObject killInfoPrefab;
	public SmallMap smallMap;
	public CureInfo cureInfo;
	public GameObject playerPosRoot;
	public GameObject itemPosRoot;
	public GameObject spot;
	public UISprite cancelSkill;
	public Camera uiCamera;

	public PlayerActor localPlayerActor;
	public SkillAssist skillAssist;
	public CameraFollow cameraFollow;

	public CameraShakeEffect cameraShakeEffect;
	public CameraStretch cameraStretch;
	public bool isCameraShake;

	public int killNum;

	public GameObject netReconnected;
	public UILabel netReconnectedLabel;

	private int rank;

	private bool isWin;

	private int maxPlayerNum;

	private bool isShowResult;

	public bool isPressSkill;

	public int umDeadWay;

	public UILabel aliveNumLabel;
	public UILabel killNumLabel;
	public UILabel pingLabel;
	public UISprite pingIcon;
	public UILabel roomNameLabel;

	public Shader translucentShader;
	public Shader invisibleShader;

	/// <summary>
	/// Built on first read of posSlots from every PlayerBirthInfo under playerPosRoot, including
	/// inactive children, and reused after that.
	/// </summary>
	private List<PlayerBirthInfo> _posSlots;
	public List<PlayerBirthInfo> posSlots {
		get {
			if (_posSlots == null) {
				List<PlayerBirthInfo> slots = new List<PlayerBirthInfo>();
				// Passing true also collects inactive spawn markers, so hiding a marker in the
				// scene does not take it out of the slot list.
				PlayerBirthInfo[] aryPosInfo = playerPosRoot.GetComponentsInChildren<PlayerBirthInfo> (true);
				foreach (PlayerBirthInfo posInfo in aryPosInfo) {
					slots.Add (posInfo);
				}
				_posSlots = slots;
			}
			return _posSlots;
		}
	}

	/// <summary>
	/// Same lazy cache as _posSlots, for the item spawn markers under itemPosRoot.
	/// </summary>
	private ItemPosInfo[] _itemSlots;
	public ItemPosInfo[] itemSlots {
		get {
			if (_itemSlots == null) {
				_itemSlots = itemPosRoot.GetComponentsInChildren<ItemPosInfo> (true);
			}
			return _itemSlots;
		}
	}

	/// <summary>
	/// Bottom-left corner, in screen pixels, of the cancel-skill area worked out in InitData.
	/// </summary>
	private Vector2 _cancelSkillPos;
	public Vector2 cancelSkillPos {
		get {
			return _cancelSkillPos;
		}
		set {
			_cancelSkillPos = value;
		}
	}

	/// <summary>
	/// Size in screen pixels of the cancel-skill area, padded beyond the sprite in InitData.
	/// </summary>
	private Vector2 _cancelSkillSize;
	public Vector2 cancelSkillSize {
		get {
			return _cancelSkillSize;
		}
		set {
			_cancelSkillSize = value;
		}
	}

	/// <summary>
	/// Reads uiSkillInfo, which InitSkillData assigns during Start, so it is not valid before Start
	/// has run.
	/// </summary>
	public float skillNodeOffsetX {
		get {
			return uiSkillInfo.skillNode.transform.localPosition.x;
		}
	}

	/// <summary>
	/// Returns the cached instance, or finds the first GameMain in the scene and caches it.
	/// </summary>
	public static GameMain Instance {
		get {
			if (_instance != null) {
				return _instance;
			}
			
			_instance = FindObjectOfType(typeof(GameMain)) as GameMain;
			return _instance;
		}
	}

	/// <summary>
	/// The spawn slots after the seeded shuffle in InitPlayerRole; slot roomID is the local player
	/// and slot roomPlayerCount + id is robot id.
	/// </summary>
	private List<PlayerBirthInfo> realPosSlots = new List<PlayerBirthInfo>();

	private void Awake ()
	{
		// Awake runs before Start, so these flags and caches are ready before InitData and the AI
		// setup read them.
		GameLogicManager.Instance.isShowGoogleAD = false;
		
		// The names are made before the mode check below, so both offline and online robot setup
		// can index aiNameList by robot id.
		InitAIPlayerInRoom ();

		if (!PlayerData.Instance.isAIModel) {
			// With no room or a room of one, the match falls back to offline AI mode, and later
			// calls skip their RPCs.
			if (PhotonNetwork.room == null || PhotonNetwork.room.PlayerCount == 1) {
				PlayerData.Instance.isAIModel = true;		
			}
		}
		
		UIEventListener.Get (btnClose).onClick = new UIEventListener.VoidDelegate (OnCloseGame);
		roomNameLabel.text = PlayerData.Instance.roomName;
		
		// Clears big ring centres left in the manager from an earlier match before
		// InitPoisonRingData appends new ones.
		if (PoisonRingManager.Instance != null && PoisonRingManager.Instance.bigPosList.Count > 0) {
			PoisonRingManager.Instance.bigPosList.Clear ();
		}
		
		// localPlayerActor does not exist yet here; HideCureInfo checks for null before it touches
		// the actor.
		HideCureInfo ();

		InitPoisonRingData ();

		isCameraShake = false;
		cameraFollow = Camera.main.GetComponent<CameraFollow> ();
		cameraShakeEffect = Camera.main.GetComponent<CameraShakeEffect> ();
		// StopCameraShake resets isCameraShake when the shake ends; ClearData removes this
		// handler.
		cameraShakeEffect.OnShakeStopCallback += StopCameraShake;
		cameraStretch = Camera.main.GetComponent<CameraStretch> ();
	}

	//生成机器人昵称列表
	void InitAIPlayerInRoom ()
	{
		// Fills aiNameList with unique random robot nicknames and skips duplicates. The loop
		// condition uses <=, so it stops at robotNum + 1 names; for example robotNum 9 gives 10
		// names. Robot ids index this list directly.
		int tmpCount = 0;
		PlayerData.Instance.aiNameList.Clear ();
		while (PlayerData.Instance.aiNameList.Count <= PlayerData.Instance.robotNum) {
			string name = DataManager.Instance.GetRandomRobotNickName ();
			if (!PlayerData.Instance.aiNameList.Contains (name)) {
				PlayerData.Instance.aiNameList.Add (name);
				tmpCount++;
			}
		}
	}
	
	private void Start ()
	{
		isShowResult = false;
		// Match start time, stored as a timestamp.
		PlayerData.Instance.enterGameTime = Utils.GetTimeStamp (true);
		
		// InitData has to come first: it creates localPlayerActor and realPosSlots, which both
		// robot setup paths use.
		InitData ();
		InitMapData ();
		//离线AI房间相关初始化操作
		if (PlayerData.Instance.isAIModel) {
			InitAIActorData ();
			
			// Offline, the match holds every robot plus the local player; this count is passed to
			// the result screen.
			maxPlayerNum = aiActorDict.Count + 1;

			Dictionary<string, object> dicAIModel = new Dictionary<string, object> ();
			dicAIModel.Add ("isAI", true);
			AnalyticsWrapper.Instance.LogEvent ("ai_model", dicAIModel);
		}
		//在线房间相关初始化操作
		else {
			// Each client spawns only its own share of robots and announces them to the others.
			InitCrossAIActorData ();//初始化机器人数据
			//总共开启房间数量埋点
			if (PhotonNetwork.isMasterClient) {
				Dictionary<string, object> dicRoomModel = new Dictionary<string, object> ();
				dicRoomModel.Add ("isAI", false);
				AnalyticsWrapper.Instance.LogEvent ("ai_model", dicRoomModel);
			}

			//开启房间人数
			//直接开启房间匹配使用
			if (!PlayerData.Instance.isAIModel && PhotonNetwork.isMasterClient) {
				Dictionary<string, object> dicRoomPlayerModel = new Dictionary<string, object> ();
				dicRoomPlayerModel.Add ("num", PhotonNetwork.room.PlayerCount);
				AnalyticsWrapper.Instance.LogEvent ("room_player_num", dicRoomPlayerModel);
			}

			// Starting player total online: humans in the room plus the robots spawned so far.
			// GenerateCrossAIActorDataRPC and RefreshAliveNum can raise it as more robots arrive.
			maxPlayerNum = PhotonNetwork.room.PlayerCount + aiActorDict.Count;
		}
	}

	public void CheckGameOver ()
	{
		// Online, the local player wins when the room's players plus the robots number one or
		// fewer. Offline, the player wins once aiActorDict is empty. This method only reads the
		// counts; it does not remove anyone.
		if (!PlayerData.Instance.isAIModel) {
			if (PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount + aiActorDict.Count <= 1) {
				GameResult (true);
			}
		} else {
			if (aiActorDict.Count == 0) {
				GameResult (true);
			}
		}
	}

	public void ResetGame ()
	{
		//重置BattleEnd构造方法中默认运行的AuidoSource
		SoundManager.Instance.StopAudioPlayerRunSFX ();
	}

	//返回主菜单
	private void OnCloseGame (GameObject go)
	{
		// Leaving the room online comes before the title scene loads, so the server drops this
		// player from the match.
		ResetGame ();
		
		if (!PlayerData.Instance.isAIModel) {
			PhotonNetwork.LeaveRoom ();
		}
		
		SceneManager.LoadScene ("Title_NGUI");
	}

	private string killName = string.Empty;

	/// <summary>
	/// Starts at 1 so the first Update call already refreshes the ping display.
	/// </summary>
	private float elapsedTime = 1f;

	private void Update ()
	{
		// Once a second it refreshes the ping and shows at most one queued kill message. For
		// example, three kills in the same frame show up over three seconds. Subtracting 1, rather
		// than resetting to 0, keeps the one-second cadence steady across frames.
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= 1.0f) {
			elapsedTime -= 1;
			GetPingInfo ();
			
			if (killInfoQuene.Count > 0) {
				DelayShowKillInfo (killInfoQuene.Dequeue ());
			}
		}
	}

	//使用屏幕震动手段，解决技能击中位置不准确问题
	public void PlayCameraShake ()
	{
		// The flag stays true until the shake component raises OnShakeStopCallback.
		isCameraShake = true;
		cameraShakeEffect.StartShakeEffect ();
	}

	public void StopCameraShake ()
	{
		isCameraShake = false;
	}

	//使用屏幕拉伸手段，解决远程技能击中位置有滞后问题
	public void PlayCameraStretch ()
	{
		// Stretches the camera through CameraStretch; RestoreCameraStretch undoes it.
		cameraStretch.PlayStretch ();
	}

	public void RestoreCameraStretch ()
	{
		cameraStretch.RestoreCamera ();
	}

	private void DoRobotAllotLogic ()
	{
		//无误房间情况下，本地玩家掉线情况下，当前房间只剩下自己时候执行的机器人认领逻辑
		if (!PlayerData.Instance.isAIModel && PhotonNetwork.room.PlayerCount == 1) {
			foreach (var item in aiActorDict.Values) {
				var itemRoleData = item.roleData;
				var masterID = itemRoleData.masterID;

				if (masterID != localPlayerActor.roleData.id) {
					if (!localPlayerActor.aiIdList.Contains (masterID)) {
						item.isLocAI = true;
						item.ResetMaster ();
						localPlayerActor.aiIdList.Add (itemRoleData.id);
					}

					if (localPlayerActor.otherAiIdList.Contains (itemRoleData.id)) {
						localPlayerActor.otherAiIdList.Remove (itemRoleData.id);
					}
				}
			}
		}
	}

	//Photon服务器的回调方法
	public void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
		// Photon calls this on each remaining client when a player leaves. It updates the alive
		// count and checks for game over, hands orphaned robots to this client if it is alone, and
		// then has the other clients run the same update.
		OnPlayerDroppedLoc ();
		DoRobotAllotLogic ();
		photonView.RPC ("OnPlayerDroppedRPC", PhotonTargets.Others);
	}
	
	/// <summary>
	/// RPC target that runs the local alive-count refresh and game-over check on receivers.
	/// </summary>
	[PunRPC]
	private void OnPlayerDroppedRPC ()
	{
		OnPlayerDroppedLoc ();
	}

	private void OnPlayerDroppedLoc ()
	{
		// Passing 0 means the label shows the live room count plus robots, with nothing
		// subtracted.
		RefreshAliveNum (0);
		CheckGameOver ();
	}

	/// <summary>
	/// Only the master client is sent this RPC, from DropSkillMasterClient and DropReplaceWeapon,
	/// so a single client allocates ids for dropped items.
	/// </summary>
	[PunRPC]
	public void DropSkillMasterClientRPC (string itemId, Vector3 pos, int num)
	{
		DropSkillMasterClientLoc (itemId, pos, num);
	}
	
	//手动丢弃
	public void DropSkillMasterClientLoc (string itemId, Vector3 pos, int num)
	{
		// Chooses an id not yet used in mapCellDict, starting one past its size. For example, with
		// 5 items the search starts at 6 and moves to 7 if 6 is taken. The item is then placed
		// here, and online it is sent to the other clients with the same id, so every client
		// refers to it by one key.
		int cellId = mapCellDict.Count + 1;
		while (mapCellDict.ContainsKey (cellId)) {
			cellId++;
			if (!mapCellDict.ContainsKey (cellId)) {
				break;
			}
		}
		
		PutItemToMapRPCLoc (cellId, itemId, pos, num, true);
		if (!PlayerData.Instance.isAIModel) {
			photonView.RPC ("PutItemToMapRPC", PhotonTargets.Others, cellId, itemId, pos, num, true);
		}
	}

	//这些代码由MasterClient的调用，发生到其他客户端进行地图数据初始化操作
	[PunRPC]
	public void PutItemToMapRPC (int id, string itemId, Vector3 pos, int num, bool isDropItem)
	{
		// Receivers build the item with the id the sender picked.
		PutItemToMapRPCLoc (id, itemId, pos, num, isDropItem);
	}

	private void PutItemToMapRPCLoc (int id, string itemId, Vector3 pos, int num, bool isDropItem)
	{
		// Every map item uses the same Goods prefab; MapCell.InitCellData gives it its item data.
		GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/Icon/Goods") as GameObject;
		GameObject itemGO = NGUITools.AddChild (goodsRoot.gameObject, go);	

		// The item's height is always 15.23; only x and z come from the caller.
		pos = new Vector3 (pos.x, 15.23f, pos.z);
		itemGO.transform.position = pos;
		
		MapCell mapCell = itemGO.GetComponent <MapCell> ();
		mapCell.InitCellData (DataManager.Instance.itemDataList.itemDict [itemId], id, num);
		
		// If the id is already present, the existing entry is kept and the new object is not
		// tracked.
		if (!mapCellDict.ContainsKey (mapCell.id)) {
			mapCellDict.Add (mapCell.id, mapCell);
		}

		// Only grenade and handgun pickups are scaled up, to 2 and 1.5; all other items keep the
		// prefab scale.
		if (itemId == "grenade") {
			itemGO.transform.localScale = new Vector3 (2f, 2f, 2f);
		} else if (itemId == "handgun") {
			itemGO.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		}

		if (isDropItem) {
			// Dropped items are switched off for 0.1 s and then on again, which re-enables their
			// components after placement.
			StartCoroutine (RestItemBoxCollider (itemGO));
		}
	}

	private IEnumerator RestItemBoxCollider (GameObject item)
	{
		item.SetActive (false);
		yield return new WaitForSeconds (0.1f);
		item.SetActive (true);
	}

	[PunRPC]
	public void RemoveItemToMapRPC (int id)
	{
		// Other clients remove the item by the same id the sender used.
		RemoveItemToMapLoc (id);
	}

	private void RemoveItemToMapLoc (int id)
	{
		// Unknown ids are ignored, so a repeated removal for the same id does nothing.
		if (mapCellDict.ContainsKey (id)) {
			Destroy (mapCellDict [id].gameObject);
			mapCellDict.Remove (id);
		}
	}

	[PunRPC]
	private void RefreshDurabilityRPC (int id, string itemId, int durability)
	{
		// RPC target for RefreshDurability; it runs on every client, the sender included.
		RefreshDurabilityLoc (id, itemId, durability);
	}

	//更新耐久度
	private void RefreshDurabilityLoc (int id, string itemId, int durability)
	{
		//本地角色玩家的耐久度
		if (localPlayerActor.roleData.id == id) {
			// Slot 6 of weaponIconStateDict holds the item id that durability belongs to, and the
			// matching skill button, if there is one, shows the new value. Ids that match neither
			// the local player nor serverPlayerActorDict are ignored.
			localPlayerActor.roleData.Durability = durability;
			localPlayerActor.roleData.weaponIconStateDict [6] = itemId;
			//本地角色玩家的技能
			if (localPlayerActor.roleData.uiButtonDict.ContainsKey(itemId)) {
				localPlayerActor.roleData.uiButtonDict [itemId].RefreshNum (durability);
			}
		}
		//网络上非本地角色
		else if (serverPlayerActorDict.ContainsKey (id)) {
			serverPlayerActorDict [id].roleData.Durability = durability;
			serverPlayerActorDict [id].roleData.weaponIconStateDict [6] = itemId;
			if(serverPlayerActorDict [id].roleData.uiButtonDict.ContainsKey(itemId)){
				serverPlayerActorDict [id].roleData.uiButtonDict [itemId].RefreshNum (durability);
			}

		}
	}
    
	//生成机器人数据
	[PunRPC]
	private void GenerateCrossAIActorDataRPC (int id, int masterID, Vector3 pos, string name)
	{
		// Receives a robot spawned by another client. Here it is marked non-local, because its
		// owner masterID runs it, and it goes into otherAiIdList. aiActorDict.Add throws if the
		// same robot id arrives twice.
		GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/Role/AIRole") as GameObject;
		// The position is set on the loaded prefab before it is cloned, so the new child starts at
		// pos.
		go.transform.position = pos;
		GameObject actorGO = NGUITools.AddChild (playerRoot.gameObject, go);
		AIActor actor = actorGO.GetComponent<AIActor> ();
		actor.InitAIData (id, name, pos, masterID);
		actor.isLocAI = false;
		actor.roleInfo.gameObject.SetActive (true);
		aiActorDict.Add (id, actor);
		
		localPlayerActor.otherAiIdList.Add (id);
		
		// The player total is worked out again because a new robot has just been added to
		// aiActorDict.
		maxPlayerNum = PhotonNetwork.room.PlayerCount + aiActorDict.Count;
		
		RefreshAliveNum (0);
		RefreshKillNumber ();
	}

	/// <summary>
	/// Per-item counters for weapon uses and hits, incremented by UMSetCurUseWeaponData and
	/// UMSetCurHitData and emptied by ClearData.
	/// </summary>
	public Dictionary<string, int> umWeaponUseDict = new Dictionary<string, int> ();
	public Dictionary<string, int> umHitDict = new Dictionary<string, int> ();
	
	#region 初始化相关代码
	
	/// <summary>
	/// Kill-message labels currently on screen, oldest first; HideKillInfo destroys from the front.
	/// </summary>
	public Queue<UILabel> killInfoLabelQuene = new Queue<UILabel> ();

	//以RoleData唯一ID为Key缓存PlayerActor数据
	public Dictionary<int, PlayerActor> serverPlayerActorDict = new Dictionary<int, PlayerActor> ();

	//死亡NickName信息
	public Dictionary<int, List<string>> killInfoDict = new Dictionary<int, List<string>> ();

	//缓存地图的数据
	public List<MapCellData> mapCellDataList = new List<MapCellData> ();

	//地图上的物品
	public Dictionary<int, MapCell> mapCellDict = new Dictionary<int, MapCell> ();
	
	//以RoleData唯一ID缓存AIActorData的数据
	public Dictionary<int, AIActor> aiActorDict = new Dictionary<int, AIActor> ();

	//初始化游戏数据
	private void InitData ()
	{
		// Sets the Photon state to Game, empties every per-match collection, sets up the skill UI,
		// and spawns the local player. InitSkillData runs before the player is spawned.
		PhotonManager.instance.curPhotonState = EnumPhotonState.Game;
		
		killInfoLabelQuene.Clear (); 
		serverPlayerActorDict.Clear ();
		killInfoDict.Clear ();
		mapCellDataList.Clear ();
		mapCellDict.Clear ();
		aiActorDict.Clear ();

		InitSkillData ();
		InitPlayerRole ();

		//显示房间中其他玩家光线
		if (PlayerData.Instance.isViewSpot) {
			ShowHouseSpotLight ();
		}
		
		//施法取消区域初始化
		cancelSkillSize = new Vector2 (cancelSkill.localSize.x + 100, cancelSkill.localSize.y + 60);
		Vector3 screenPos = uiCamera.WorldToScreenPoint (cancelSkill.transform.position);
		cancelSkillPos = new Vector2 (screenPos.x - cancelSkillSize.x / 2, screenPos.y - cancelSkillSize.y / 2);
		cancelSkill.gameObject.SetActive (false);
		RefreshKillNumber ();
	}

	private UISkillInfo uiSkillInfo;

	void InitSkillData ()
	{
		// uiSkillInfo must be set before InitNormalSkill or SetWeaponIcon create buttons on its
		// skillLayer and iconList.
		uiSkillInfo = uiRoot.GetComponent <UISkillInfo> ();
		uiSkillInfo.InitData ();
	}



	public void InitNormalSkill (PlayerActor playerActor)
	{
		// Gives the actor fist in slot 0 and roll in slot 4, each with count 1. The dictionary Add
		// calls throw if the same actor is set up twice.
		string[] itemIdAry = new string[] { "fist", "roll" };
		int[] posAry = new int[] { 0, 4 };
		
		GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/UISkillButton") as GameObject;
		
		int index = 0;
		foreach (string itemId in itemIdAry) {
			UISkillButton btn = NGUITools.AddChild (uiSkillInfo.skillLayer.gameObject, go).GetComponent<UISkillButton> ();
			btn.InitSkillInfo (itemId, uiSkillInfo.iconList [posAry [index]].transform.localPosition, DataManager.Instance.itemDataList.itemDict [itemId].stack, posAry [index], true);
			playerActor.roleData.itemNumDict.Add (itemId, 1);
			btn.RefreshNum (1);
			playerActor.roleData.uiButtonDict.Add (itemId, btn);
			playerActor.SetActorWeaponModel (itemId);
			
			playerActor.roleData.weaponIconStateDict [posAry [index]] = itemId;
			index++;
		}	
	}

	//生成角色
	void InitPlayerRole ()
	{
		// Seeding the shuffle with the shared seed gives every client the same slot order, so
		// roomID points to a different slot for each player. Online, the player is created with
		// PhotonNetwork.Instantiate so other clients see it; offline, the prefab is cloned locally
		// and moved to its slot afterwards.
		var rand = new System.Random (PlayerData.Instance.randomSeed);
		realPosSlots = Utils.ShuffleList (rand, posSlots);//随机出生点
		GameObject playerGO = null;
		// The skin string is the prefab path for the chosen model, taken from that item's var2.
		string skin = DataManager.Instance.itemDataList.GetData (PlayerData.Instance.role_mine.modelID).var2;

		if (!PlayerData.Instance.isAIModel) {
			playerGO = PhotonNetwork.Instantiate (skin, realPosSlots [PlayerData.Instance.roomID].transform.position, Quaternion.identity, 0);
			playerGO.transform.parent = playerRoot;
		} else {
			GameObject tmpGO = EvroLio.ResourceLoader.Load (skin) as GameObject;
			playerGO = NGUITools.AddChild (playerRoot.gameObject, tmpGO);
		}

		playerGO.name = PlayerData.Instance.nickName;
		localPlayerActor = playerGO.GetComponent <PlayerActor> ();

		if (PlayerData.Instance.isAIModel) {
			localPlayerActor.transform.position = realPosSlots [PlayerData.Instance.roomID].transform.position;
			localPlayerActor.transform.rotation = Quaternion.identity;
		}
	}

	//清除离线游戏数据
	public void ClearData (bool isDisConnetion = false)
	{
		// Pass true to also detach the actor's callbacks before it is destroyed. The kill and
		// usage tables are emptied, and the shake-stop handler added in Awake is removed.
		if (localPlayerActor != null) {
			if (isDisConnetion) {
				localPlayerActor.RemoveCallbackListener ();
			}
			Destroy (localPlayerActor.gameObject);
		}

		umWeaponUseDict.Clear ();
		umHitDict.Clear ();
		killInfoDict.Clear ();
		serverPlayerActorDict.Clear ();
		if (cameraShakeEffect.OnShakeStopCallback != null) {
			cameraShakeEffect.OnShakeStopCallback -= StopCameraShake;
		}
	}

	public void ClearWeaponData (string itemID, int pos)
	{
		// Undoes one pickup: destroys the button, removes the item's count and button entries, and
		// clears slot pos. The indexer throws if itemID has no button.
		Destroy (localPlayerActor.roleData.uiButtonDict [itemID].gameObject);
		localPlayerActor.roleData.itemNumDict.Remove (itemID);
		localPlayerActor.roleData.uiButtonDict.Remove (itemID);
		localPlayerActor.roleData.weaponIconStateDict [pos] = string.Empty;
	}
	
	//房间模式下生成地图数据
	public void InitRoomMapData ()
	{
		// Walks a grid from 20 to 376 in steps of 4 on x and z, 90 by 90 = 8100 points, and rolls
		// 1 to 99 at each point; only rolls of 95 or more place an item. Roll 95 or 97 picks a
		// random id from the "item" config list, 96 picks armor_1 to armor_3, and 98 or 99 places
		// potion_hp_1. Ids count up only for placed cells, and the shared seed gives every client
		// the same list.
		string[] aryItemAllId = ((string)DataManager.Instance.CurGlobalConfig.getConfig ("item")).Split (',');
		var rand = new System.Random (PlayerData.Instance.randomSeed);
		int id = 0;
		for (int i = 20; i < 380; i += 4) {
			for (int j = 20; j < 380; j += 4) {
				int roll = rand.Next (1, 100);
				if (roll >= 95) {
					MapCellData cellData = new MapCellData ();
					cellData.pos = new Vector3 (i, 15f, j);
					if (roll == 97 || roll == 94 || roll == 95) {
						int index = rand.Next (0, aryItemAllId.Length);
						cellData.itemID = aryItemAllId [index];
					}
					//防弹衣
					else if (roll == 96) {
						int armorId = rand.Next (1, 4);//一共有三个防弹衣
						cellData.itemID = "armor_" + armorId;
					} 
					//血包
					else {
						cellData.itemID = "potion_hp_1";
					}
					
					cellData.id = id;
					mapCellDataList.Add (cellData);
					id++;
				}
			}
		}
	}

	//移除地图上的物品
	public void RemoveItemToMap (int id)
	{
		// Removes the item locally first, then online tells the other clients to remove the same
		// id.
		RemoveItemToMapLoc (id);
		if (!PlayerData.Instance.isAIModel) {
			photonView.RPC ("RemoveItemToMapRPC", PhotonTargets.Others, id);
		}
	}

	//初始化地图数据
	private void InitMapData ()
	{
		// Items must be laid out before the poison ring starts.
		InitRefreshItemData ();
		PoisonRingManager.Instance.StartPoisonRing ();
	}

	//真正生成地图物品
	private void InitRefreshItemData ()
	{
		// Each item marker rolls a group and then an item from that group, all from one seeded
		// sequence. Every client must therefore visit itemSlots in the same order. An "empty" or
		// missing group places nothing and does not use up an id.
		var rand = new System.Random (PlayerData.Instance.randomSeed);
		int id = 0;
		foreach (var item in itemSlots) {
			EnumRefreshID refreshId = item.refreshID;

			string grounpId = GenerateRefreshGruopID (rand, refreshId);

			if (grounpId != string.Empty && grounpId != "empty") {
				GenerateRefrehItem (item, rand, id, grounpId);
				id++;
			}
		}
	}
	
	/// <summary>
	/// Weighted pick: the weights are summed, a number from 1 to the total is drawn, and the first
	/// bucket whose running sum reaches it wins. With weights [3, 1], draws 1 to 3 choose group 0
	/// and draw 4 chooses group 1. If all weights are 0, Next(1, 1) returns 1, no bucket reaches
	/// it, and the result is the empty string.
	/// </summary>
	private string GenerateRefreshGruopID (System.Random random, EnumRefreshID id)
	{
		string grounpId = string.Empty;
		var itemRefreshIdData = DataManager.Instance.itemRefreshIdList.itemRefreshIdDict [id];
		int totalNum = 0;
		for (int i = 0; i < itemRefreshIdData.weight.Length; i++) {
			totalNum += itemRefreshIdData.weight [i];
		}
		
		int randomNum = random.Next (1, totalNum + 1);
		int totalTempNum = 0;
		for (int i = 0; i < itemRefreshIdData.weight.Length; i++) {
			totalTempNum += itemRefreshIdData.weight [i];
			if (randomNum <= totalTempNum) {
				grounpId = itemRefreshIdData.group [i];
				break;
			}
		}
		return grounpId;
	}

	//生成物品
	private void GenerateRefrehItem (ItemPosInfo itemPosInfo, System.Random random, int id, string groupId)
	{
		// Same cumulative-weight pick as GenerateRefreshGruopID, applied to the chosen group's
		// item list; it draws from the same Random, so the draw order stays the same on every
		// client.
		string itemId = string.Empty;
		var itemRefreshGroupData = DataManager.Instance.itemRefreshGroupList.itemRefreshGroupDict [groupId];
		int totalNum = 0;
		for (int i = 0; i < itemRefreshGroupData.weight.Length; i++) {
			totalNum += itemRefreshGroupData.weight [i];
		}
		
		int randomNum = random.Next (1, totalNum + 1);
		int totalTempNum = 0;
		for (int i = 0; i < itemRefreshGroupData.weight.Length; i++) {
			totalTempNum += itemRefreshGroupData.weight [i];
			if (randomNum <= totalTempNum) {
				itemId = itemRefreshGroupData.item [i];
				break;
			}
		}

		if (itemId != string.Empty) {
			PutItemToMapLoc (itemPosInfo, id, itemId);
		}
	}

	//游戏中放置物品
	private void PutItemToMapLoc (ItemPosInfo itemPosInfo, int id, string itemId)
	{
		// Skill items start with int.Parse(var2) as their amount and armor with var1; everything
		// else has 1. A var2 that is not an integer makes int.Parse throw.
		GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/Icon/Goods") as GameObject;
		GameObject itemGO = NGUITools.AddChild (goodsRoot.gameObject, go);
		
		ItemData itemData = DataManager.Instance.itemDataList.itemDict [itemId];
		int num = 1;
		if (itemData.type == EnumItemType.Skill) {
			num = int.Parse (itemData.var2);
		} else if (itemData.type == EnumItemType.Armor) {
			num = itemData.var1;
		}

		itemGO.transform.position = itemPosInfo.transform.position;
		if (itemId == "grenade") {
			itemGO.transform.localScale = new Vector3 (2f, 2f, 2f);
		} else if (itemId == "handgun") {
			itemGO.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		}
		
		MapCell mapCell = itemGO.GetComponent <MapCell> ();
		mapCell.InitCellData (DataManager.Instance.itemDataList.itemDict [itemId], id, num);
		
		if (!mapCellDict.ContainsKey (mapCell.id)) {
			mapCellDict.Add (mapCell.id, mapCell);
		}
	}

	/// <summary>
	/// Places a pre-rolled MapCellData using its own position and id; unlike the marker overload,
	/// it does not scale grenade or handgun.
	/// </summary>
	private void PutItemToMapLoc (MapCellData cellData)
	{
		GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/Icon/Goods") as GameObject;
		GameObject itemGO = NGUITools.AddChild (goodsRoot.gameObject, go);
		
		ItemData itemData = DataManager.Instance.itemDataList.itemDict [cellData.itemID];
		int num = 1;
		if (itemData.type == EnumItemType.Skill) {
			num = int.Parse (itemData.var2);
		} else if (itemData.type == EnumItemType.Armor) {
			num = itemData.var1;
		}
		
		itemGO.transform.position = cellData.pos;
		MapCell mapCell = itemGO.GetComponent <MapCell> ();
		mapCell.InitCellData (DataManager.Instance.itemDataList.itemDict [cellData.itemID], cellData.id, num);
		
		if (!mapCellDict.ContainsKey (mapCell.id)) {
			mapCellDict.Add (mapCell.id, mapCell);
		}
	}

	/// <summary>
	/// After a 0.03 s wait it works out the same amount as PutItemToMapLoc and sends the placement
	/// to every client, this one included, as a non-dropped item.
	/// </summary>
	private IEnumerator PutItemToMap (MapCellData cellData)
	{
		yield return new WaitForSeconds (0.03f);

		ItemData itemData = DataManager.Instance.itemDataList.itemDict [cellData.itemID];
		int num = 1;
		if (itemData.type == EnumItemType.Skill) {
			num = int.Parse (itemData.var2);
		} else if (itemData.type == EnumItemType.Armor) {
			num = itemData.var1;
		}
		photonView.RPC ("PutItemToMapRPC", PhotonTargets.All, cellData.id, cellData.itemID, cellData.pos, num, false);
	}

	//毒圈数据缓存
	private void InitPoisonRingData ()
	{
		// For rings 1 to MaxRing - 1 it records a big centre and the next smaller centre. Ring 1
		// is centred at (200, 15, 200), and each later big centre is the previous small one. The
		// small centre moves by a random point within r, the radius difference, so the next ring
		// stays inside the current one.
		int ring = 1;

		int globalMaxRing = DataManager.Instance.poisonRingInfoList.MaxRing;

		var rand = new System.Random (PlayerData.Instance.randomSeed);
		
		for (; ring < globalMaxRing; ring++) {
			PoisonRingInfoData ringInfoA = DataManager.Instance.poisonRingInfoList.GetPoisonRingInfoById (ring);
			PoisonRingInfoData ringInfoB = DataManager.Instance.poisonRingInfoList.GetPoisonRingInfoById (ring + 1);
			Vector3 posA;
			if (ring == 1) {
				posA = new Vector3 (200f, 15f, 200f);
			} else {
				posA = PoisonRingManager.Instance.smallPosList [PoisonRingManager.Instance.smallPosList.Count - 1];
			}
			
			PoisonRingManager.Instance.bigPosList.Add (posA);
			
			int r = ringInfoA.radius - ringInfoB.radius;
			
			// x is a whole number in [-r, r); z is drawn in thousandths within ±sqrt(r² - x²),
			// which keeps the offset inside radius r. For example, radii 150 and 100 give r = 50;
			// x = 30 gives tempR = 40, and z falls in [-40, 40).
			float posX = rand.Next (-r, r);
			float tempR = Mathf.Sqrt (r * r - posX * posX);
			int posZTemp = rand.Next (-(int)(tempR * 1000), (int)(tempR * 1000));
			float posZ = posZTemp / 1000f;
			PoisonRingManager.Instance.smallPosList.Add (new Vector3 (posA.x + posX, 15f, posA.z + posZ));
		}
	}

	#endregion

	//网络重连
	public void DroppedReConnect ()
	{
		// Creates a new networked copy of the player at the last known position and rotation and
		// moves the existing RoleData onto it. The role id changes to the new PhotonView viewID.
		// HP and any active armor durability are shown again, so other clients see the current
		// state.
		Vector3 pos = localPlayerActor.curPos;
		Quaternion rotation = localPlayerActor.curRotation;
		RoleData roleData = localPlayerActor.roleData;
		string skin = DataManager.Instance.itemDataList.GetData (PlayerData.Instance.role_mine.modelID).var2;

		GameObject playerGO = PhotonNetwork.Instantiate (skin, pos, Quaternion.identity, 0);
		playerGO.name = roleData.nickName;
		playerGO.transform.parent = playerRoot;
		localPlayerActor.RemoveCallbackListener ();
		localPlayerActor = playerGO.GetComponent <PlayerActor> ();
		localPlayerActor.roleData = roleData;
		localPlayerActor.roleData.id = playerGO.GetComponent <PhotonView> ().viewID;
		localPlayerActor.roleInfo.RefreshHp (localPlayerActor.roleData.propDict [RolePropKey.Hp]);
		localPlayerActor.actor.transform.rotation = rotation;
		// Durability is sent again only while armor is worn, that is when durability is positive
		// and slot 6 holds an item id.
		if (localPlayerActor.roleData.Durability > 0 && localPlayerActor.roleData.weaponIconStateDict [6] != string.Empty) {
			RefreshDurability (localPlayerActor.roleData.id, localPlayerActor.roleData.weaponIconStateDict [6], localPlayerActor.roleData.Durability);
		}
	}

	//在线房间中生成本客户端负责的机器人，AI模式不需要
	private void InitCrossAIActorData ()
	{
		// Splits the robots across the players: each client owns ceil(robotNum / roomPlayerCount)
		// ids, starting at roomID times that number. For example, 10 robots and 3 players give 4
		// each, and roomID 2 gets ids 8 to 11, of which only 8 and 9 exist. Robot id uses spawn
		// slot roomPlayerCount + id, so the first slots stay free for humans.
		int aveRobotNum = (int)Math.Ceiling (PlayerData.Instance.robotNum / (double)(PlayerData.Instance.roomPlayerCount));
		Debug.LogError ("aveRobotNum:" + aveRobotNum);
		for (int id = PlayerData.Instance.roomID * aveRobotNum; id < (PlayerData.Instance.roomID + 1) * aveRobotNum; id++) {
			if (id < PlayerData.Instance.robotNum) {
				int index = PlayerData.Instance.roomPlayerCount + id;
				Vector3 pos = realPosSlots [index].transform.position;
				GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/Role/AIRole") as GameObject;
				go.transform.position = pos;
				GameObject actorGO = NGUITools.AddChild (playerRoot.gameObject, go);
				AIActor actor = actorGO.GetComponent<AIActor> ();
				actor.InitAIData (id, PlayerData.Instance.aiNameList [id], pos, localPlayerActor.roleData.id);
				actor.roleInfo.gameObject.SetActive (true);
				aiActorDict.Add (id, actor);
				actor.isLocAI = true;
				localPlayerActor.aiIdList.Add (id);
				// Other clients rebuild this robot with the same id, owner, position and name
				// through GenerateCrossAIActorDataRPC.
				photonView.RPC ("GenerateCrossAIActorDataRPC", PhotonTargets.Others, id, localPlayerActor.roleData.id, pos, PlayerData.Instance.aiNameList [id]);
			}
		}
	}

	//生成机器人数据
	public void InitAIActorData ()
	{
		// Offline only: every name except index roomID becomes a robot owned by the local player.
		// A roll from 1 to 99 above 90, 9 of 99 values, picks the female prefab. The rolls use
		// UnityEngine.Random, not the shared seed, so they can differ between runs.
		GameObject male = EvroLio.ResourceLoader.Load ("Prefabs/Role/AIRole") as GameObject;
		GameObject female = EvroLio.ResourceLoader.Load ("Prefabs/Role/AI_Woman_Role") as GameObject;
		for (int id = 0; id < PlayerData.Instance.aiNameList.Count; id++) {
			int ran = UnityEngine.Random.Range (1, 100);
			if (id == PlayerData.Instance.roomID) {
				continue;
			}
			GameObject go = ran > 90 ? female : male;
			go.transform.position = realPosSlots [PlayerData.Instance.roomPlayerCount + id].transform.position;
			
			// The copy is made with Object.Instantiate and is not parented under playerRoot,
			// unlike the online robots.
			GameObject actorGO = UnityEngine.Object.Instantiate (go) as GameObject;
			
			AIActor actor = actorGO.GetComponent<AIActor> ();
			
			actor.InitAIData (id, PlayerData.Instance.aiNameList [id], realPosSlots [PlayerData.Instance.roomPlayerCount + id].transform.position, localPlayerActor.roleData.id);
			actor.roleInfo.gameObject.SetActive (true);
			actor.isLocAI = true;
			aiActorDict.Add (id, actor);
		}

		RefreshAliveNum (0);
		RefreshKillNumber ();
	}

	//受伤刷新UI
	public void RefreshHp (int id, int skillID, int hp, string hitSTR, bool isHit = false)
	{
		// hp is the damage taken and is subtracted from the current HP. A grenade hit on the local
		// player also shakes the camera. Remote players are updated only if they are in
		// serverPlayerActorDict; other ids are ignored.
		if (localPlayerActor.roleData.id == id) {
			if (isHit) {
				localPlayerActor.roleData.hitLogList.Add (hitSTR);
			}

			if (DataManager.Instance.skillInfoList.GetData (skillID).itemId == "grenade") {
				PlayCameraShake ();
			}

			localPlayerActor.roleData.propDict [RolePropKey.Hp] -= hp;
			localPlayerActor.roleInfo.RefreshHp (localPlayerActor.roleData.propDict [RolePropKey.Hp]);
		} else if (serverPlayerActorDict.ContainsKey (id)) {
			serverPlayerActorDict [id].roleData.propDict [RolePropKey.Hp] -= hp;
			serverPlayerActorDict [id].roleInfo.RefreshHp (serverPlayerActorDict [id].roleData.propDict [RolePropKey.Hp]);
		}
	}
    
	/// <summary>
	/// Offline, the change is applied directly; online, it is sent to every client, this one
	/// included, so all copies of the actor match.
	/// </summary>
	public void RefreshDurability (int id, string itemId, int durability)
	{
		if (PlayerData.Instance.isAIModel) {
			RefreshDurabilityLoc (id, itemId, durability);
		}else {
			photonView.RPC ("RefreshDurabilityRPC", PhotonTargets.All, id, itemId, durability);
		}
	}

	//桃杀，击杀信息
	public void RefreshRoomPlayers (int killerID, string killName, string nickName, string skillName = "")
	{
		// With a skill name the message reads "killer killed victim with skill", otherwise it is
		// the generic death message. The kill is credited only when killerID already has an entry
		// in killInfoDict; a killer without one gets no entry added.
		if (skillName != string.Empty) {
			ShowKillInfo (string.Format (Localization.Get ("IDS_DES_KILL_REMINDER"), killName, nickName, Localization.Get (skillName)));
		} else {
			GameMain.Instance.ShowKillInfo (string.Format (Localization.Get ("IDS_DES_DIE_WAY"), nickName));
		}
		if (killInfoDict.ContainsKey (killerID)) {
			killInfoDict [killerID].Add (nickName);
		}

		RefreshKillNumber ();
		RefreshAliveNum (0);
		CheckGameOver ();
	}

	/// <summary>
	/// num is subtracted from the displayed count, and callers here pass 0. maxPlayerNum only ever
	/// grows, so the result screen gets the largest player total seen.
	/// </summary>
	public void RefreshAliveNum (int num = 0)
	{
		if (!PlayerData.Instance.isAIModel) {
			if (PhotonNetwork.room != null) {
				//活着的人数
				aliveNumLabel.text = (PhotonNetwork.room.PlayerCount + aiActorDict.Count - num) + Localization.Get ("IDS_DES_ALIVE");
				if (maxPlayerNum < PhotonNetwork.room.PlayerCount + aiActorDict.Count) {
					maxPlayerNum = PhotonNetwork.room.PlayerCount + aiActorDict.Count;
				}
			}
		} else {
			aliveNumLabel.text = (aiActorDict.Count + 1 - num) + Localization.Get ("IDS_DES_ALIVE");//我还活着
		}
	}

	/// <summary>
	/// Shows the number of names recorded against the local player's id; the label stays as it is
	/// until that entry exists.
	/// </summary>
	public void RefreshKillNumber ()
	{
		if (localPlayerActor != null && killInfoDict.ContainsKey (localPlayerActor.roleData.id)) {
			killNumLabel.text = killInfoDict [localPlayerActor.roleData.id].Count + Localization.Get ("IDS_DES_KILLED");
		}
	}

    #region 技能控制


    /// <summary>
    /// The aiming indicator and the cancel area appear together, and HideSkillAssist hides them
    /// together.
    /// </summary>
    public void ShowSkillAssist (Vector3 pos, int skillID)
	{
		if (!skillAssist.gameObject.activeSelf) {
			skillAssist.gameObject.SetActive (true);
		}
		if (!cancelSkill.gameObject.activeSelf) {
			cancelSkill.gameObject.SetActive (true);
		}
		var skillInfo = DataManager.Instance.skillInfoList.GetData (skillID);
		skillAssist.InitSkillAssistInfo (skillInfo);
		skillAssist.transform.position = pos;
	}

	public void MoveSkillAssist (Vector3 pos)
	{
		if (skillAssist.gameObject.activeSelf) {
			skillAssist.transform.position = pos;
		}
	}

	public void HideSkillAssist ()
	{
		if (skillAssist.gameObject.activeSelf) {
			skillAssist.gameObject.SetActive (false);		
		}
		if (cancelSkill.gameObject.activeSelf) {
			cancelSkill.gameObject.SetActive (false);	
		}
	}

	/// <summary>
	/// The aim scope moves only when the skill assist reports IsCanMoveScope.
	/// </summary>
	public void SkillAssistScope (Vector3 pos)
	{
		if (skillAssist.IsCanMoveScope) {
			skillAssist.MoveScope (pos);
		}
	}

	//获取瞄准圈的位置
	public Vector3 GetSkillAssistScopePosition ()
	{
		return skillAssist.GetScopePosition ();
	}

	/// <summary>
	/// The indicator is laid flat with a 90° x tilt, and the actor's yaw is applied as negative z.
	/// </summary>
	public void SetSkillAssistDir (Quaternion rotation, bool isActorRotation = false)
	{
		//瞄准剑或者是车、飞机的时候需要同时旋转精灵本身
		if (isActorRotation) {
			localPlayerActor.actor.transform.rotation = rotation;
			skillAssist.dirParent.transform.rotation = Quaternion.Euler (90, 0, -rotation.eulerAngles.y);
		} else {
			skillAssist.dirParent.transform.rotation = Quaternion.Euler (90, 0, -rotation.eulerAngles.y);
		}
	}
    #endregion

	#region 毒圈
	public void ShowPoisonEffect ()
	{
		if (!poisonEffect.activeSelf) {
			poisonEffect.SetActive (true);
		}
	}

	public void HidePoisonEffect ()
	{
		if (poisonEffect.activeSelf) {
			poisonEffect.SetActive (false);		
		}
	}
#endregion

	//获取网络延时
	private void GetPingInfo ()
	{
		// Thresholds: below 100 ms green, 100 to 149 ms orange, 150 ms and above red. Offline, no
		// ping is measured and the label always shows 10 ms in green.
		int ping = 10;
		Color pingColor = Color.green;
		if (!PlayerData.Instance.isAIModel) {
			ping = PhotonNetwork.GetPing ();
			if (ping < 100) {
				pingIcon.spriteName = "icon_ping_green";
			} else if (ping >= 100 && ping < 150) {
				pingColor = new Color (255.0f / 255.0f, 120.0f / 255.0f, 0f / 255.0f);
				pingIcon.spriteName = "icon_ping_yellow";
			} else {
				pingColor = new Color (255.0f / 255.0f, 49.0f / 255.0f, 49.0f / 255.0f);
				pingIcon.spriteName = "icon_ping_red";
			}
		} else {
			pingIcon.spriteName = "icon_ping_green";
		}
		pingLabel.color = pingColor;
		pingLabel.text = ping + "ms";
	}

	public void GameResult (bool isWin, string killName = "")
	{
		//重置BattleEnd构造方法中默认运行的AuidoSource
		SoundManager.Instance.StopAudioPlayerRunSFX ();
		
		// Offline, only the first call shows the result; later calls return early. Online calls
		// are not guarded this way.
		if (PlayerData.Instance.isAIModel) {
			if (isShowResult) {
				return;
			} else {
				isShowResult = true;
			}
		}
		
		// A win is always rank 1. A loss takes the number still in the match as the rank; for
		// example, offline with 3 robots left the rank is 4. A win online also leaves the room.
		int myRank = 1;//本地玩家名次
		if (!isWin) {
			if (!PlayerData.Instance.isAIModel) {
				myRank = PhotonNetwork.room.PlayerCount + aiActorDict.Count;
			} else {
				myRank = aiActorDict.Count + 1;
			}
		} else {
			if (!PlayerData.Instance.isAIModel) {
				PhotonNetwork.LeaveRoom ();//胜利，主动断线
			}
		}
		
		rank = myRank;
		this.killName = killName;
		this.isWin = isWin;

		gameResult.gameObject.SetActive (true);
		// Reads the local player's kill list directly, so killInfoDict must hold an entry for the
		// local player's id.
		gameResult.InitGameResult (isWin, myRank, killInfoDict [localPlayerActor.roleData.id].Count, maxPlayerNum, killName);
	}

	private void ShowGameReslut (int gold)
	{
		
	}
    
	Queue<string> killInfoQuene = new Queue<string> ();

	/// <summary>
	/// Only enqueues the message; Update shows one per second, so a burst of kills does not flood
	/// the screen.
	/// </summary>
	public void ShowKillInfo (string killContent)
	{
		//产生队列，当高频率击杀情况下，就有击杀日志“打印”出来
		killInfoQuene.Enqueue (killContent);
	}

	/// <summary>
	/// Each shown label also goes into killInfoLabelQuene so that HideKillInfo can remove the
	/// oldest first.
	/// </summary>
	private void DelayShowKillInfo (string killContent)
	{
		var killLabel = NGUITools.AddChild (killTipsRoot, killInfoPrefab).GetComponent<UILabel> ();
		killLabel.text = killContent;
		killLabel.gameObject.SetActive (true);
		killInfoLabelQuene.Enqueue (killLabel);
	}

	/// <summary>
	/// Dequeue throws on an empty queue, so every call must follow a shown label.
	/// </summary>
	public void HideKillInfo ()
	{
		Destroy (killInfoLabelQuene.Dequeue ().gameObject);
	}

	/// <summary>
	/// Picking up an item the player already holds adds to its count, capped at stack, or at var1
	/// for armor. For example, stack 3, holding 2, picking up 2 gives 3. If the stack is already
	/// full, only armor offers a replacement. A new item goes into the first empty slot listed in
	/// its comma-separated pos. If all listed slots are taken, each occupant is offered as a swap
	/// through ReplaceWeaponIcon.
	/// </summary>
	public void SetWeaponIcon (MapCell mapCell)
	{
		ItemData itemData = mapCell.itemData;
		int num = mapCell.num;
		if (localPlayerActor.roleData.uiButtonDict.ContainsKey (itemData.id)) {
			//武器栏满格不更新
			if (localPlayerActor.roleData.itemNumDict [itemData.id] >= itemData.stack) {
				//防弹衣耐久度反应
				if (itemData.type == EnumItemType.Armor) {
					ReplaceWeaponIcon (itemData.id, localPlayerActor.roleData.Durability, mapCell);
				}
			} else {
				//拾取装备
				if (itemData.type == EnumItemType.Skill) {
					SoundManager.Instance.GenerateAndPlayAudioSFX ("Audio/sfx/getGun");
				} else {
					SoundManager.Instance.GenerateAndPlayAudioSFX ("Audio/sfx/getItem");
				}
				
				localPlayerActor.roleData.itemNumDict [itemData.id] += num;
				if (itemData.type == EnumItemType.Armor) {
					if (localPlayerActor.roleData.itemNumDict [itemData.id] >= itemData.var1) {
						localPlayerActor.roleData.itemNumDict [itemData.id] = itemData.var1;
					}
				} else {
					if (localPlayerActor.roleData.itemNumDict [itemData.id] >= itemData.stack) {
						localPlayerActor.roleData.itemNumDict [itemData.id] = itemData.stack;
					}
				}								
				//刷新武器数量
				localPlayerActor.roleData.uiButtonDict [itemData.id].RefreshNum (localPlayerActor.roleData.itemNumDict [itemData.id]);
				// The map item is removed only when the pickup actually changes the count; a full
				// stack leaves it on the ground.
				RemoveItemToMap (mapCell.id);
			}
		} else {
			bool isCanPut = true; //是否可以放置
			
			int[] arrayNum = Array.ConvertAll<string, int> (itemData.pos.Split (','), delegate(string s) {
				return int.Parse (s);
			});//格子数组 

			//空位置放置
			foreach (var item in arrayNum) {
				if (localPlayerActor.roleData.weaponIconStateDict [item] == string.Empty) {
					//拾取装备
					if (itemData.type == EnumItemType.Skill) {
						SoundManager.Instance.GenerateAndPlayAudioSFX ("Audio/sfx/getGun");
					} else {
						SoundManager.Instance.GenerateAndPlayAudioSFX ("Audio/sfx/getItem");
					}
					
					GameObject go = EvroLio.ResourceLoader.Load ("Prefabs/UISkillButton") as GameObject;
					UISkillButton btn = NGUITools.AddChild (uiSkillInfo.skillLayer.gameObject, go).GetComponent<UISkillButton> ();
					btn.InitSkillInfo (itemData.id, uiSkillInfo.iconList [item].transform.localPosition, 
						DataManager.Instance.itemDataList.itemDict [itemData.id].stack, item, itemData.type == EnumItemType.Skill ? true : false);
					localPlayerActor.roleData.itemNumDict.Add (itemData.id, num);
					// Armor sets durability equal to the picked-up amount and sends it out, so
					// slot 6 and the other clients are updated.
					if (itemData.type == EnumItemType.Armor) {
						localPlayerActor.roleData.Durability = num;
						RefreshDurability (localPlayerActor.roleData.id, itemData.id, localPlayerActor.roleData.Durability);
					}

					btn.RefreshNum (num);
					localPlayerActor.roleData.uiButtonDict.Add (itemData.id, btn);
					localPlayerActor.SetActorWeaponModel (itemData.id);
					// Clearing isCanPut skips the replacement pass below once a free slot has been
					// used.
					isCanPut = false;
					localPlayerActor.roleData.weaponIconStateDict [item] = itemData.id;
					RemoveItemToMap (mapCell.id);
					break;
				} 
			}

			//空间位置没有情况下的替换
			if (isCanPut) {
				foreach (var i in arrayNum) {
					string oldID = localPlayerActor.roleData.weaponIconStateDict [i];
					if (itemData.type == EnumItemType.Armor) {
						ReplaceWeaponIcon (oldID, localPlayerActor.roleData.Durability, mapCell);
					} else {
						ReplaceWeaponIcon (oldID, localPlayerActor.roleData.itemNumDict [oldID], mapCell);							
					}
				}		
			}	
		}
	}
	
	/// <summary>
	/// Replacement is offered only for items that have a button; an empty or unknown id does
	/// nothing.
	/// </summary>
	public void ReplaceWeaponIcon (string itemID, int num, MapCell mapCell)
	{
		if (localPlayerActor.roleData.uiButtonDict.ContainsKey (itemID)) {
			localPlayerActor.roleData.uiButtonDict [itemID].SetReplaceWeaponInfo (itemID, num, mapCell);	
		}
	}

	public void ShowCureInfo (string itemId, float cdTime)
	{
		// Switches the actor to the cure action, starts the cure timer, and shows the item model.
		localPlayerActor.actor.SetAction (EnumRoleAction.CURE);
		cureInfo.gameObject.SetActive (true);
		cureInfo.StartCure (cdTime);
		localPlayerActor.actor.ShowCurWeaponModel (itemId, localPlayerActor.roleData.sex);
	}

	public void HideCureInfo ()
	{
		cureInfo.gameObject.SetActive (false);
		if (localPlayerActor != null && localPlayerActor.actor != null) {
			localPlayerActor.actor.HideCurWeaponModel ();
		}
	}

	public void ShowHouseSpotLight ()
	{
		spot.gameObject.SetActive (true);
	}

	public void HideHouseSpotLight ()
	{
		spot.gameObject.SetActive (false);
	}

	public void ShowNetReconnected ()
	{
		netReconnectedLabel.text = Localization.Get ("IDS_DES_DISCONNECTED");
		netReconnected.gameObject.SetActive (true);
	}

	public void HideNetReconnected ()
	{
		netReconnectedLabel.text = Localization.Get ("IDS_DES_RECONNECTED");
		StartCoroutine (DelayHideNetReconnected ());
	}

	private IEnumerator DelayHideNetReconnected ()
	{
		yield return new WaitForSeconds (1.0f);
		netReconnected.gameObject.SetActive (false);
	}
	
	public void UMSetCurUseWeaponData (string itemID)
	{
		if (umWeaponUseDict.ContainsKey (itemID)) {
			umWeaponUseDict [itemID]++;
		} else {
			umWeaponUseDict.Add (itemID, 1);
		}
	}
	
	public void UMSetCurHitData (string itemID)
	{
		if (umHitDict.ContainsKey (itemID)) {
			umHitDict [itemID]++;
		} else {
			umHitDict.Add (itemID, 1);
		}		
	}
	
	public void InterruptionSupply ()
	{
		// Does nothing unless a cure is running; otherwise it cancels the cure and puts the actor
		// back to idle.
		if (cureInfo.isRunning) {
			localPlayerActor.actor.SetAction (EnumRoleAction.IDLE);
			cureInfo.InterruptionSupply ();
		}
	}
	
	public bool IsSupplying ()
	{
		return cureInfo.isRunning;
	}
	
	//死亡丢弃武器
	public void DropSkillMasterClient (Vector3 pos, Dictionary<string, EncryptInt> itemNumDict, int durability)
	{
		// Spreads the dead player's items over lattice points around pos, skipping fist, roll and
		// zero counts. Skill items are dropped one unit per point, armor once with the durability
		// as its amount, and other items as one pile. Online every drop goes to the master client.
		// The loop stops before a new item once only the last lattice point is left.
		List<Vector3> posLattice = Utils.NieLatticeData (pos); // 以死亡位置生成的晶格数据坐标
		int index = 0;
		foreach (string key in itemNumDict.Keys) {
			if (index >= posLattice.Count - 1) {
				break;
			}
			if (key != "fist" && key != "roll" && (int)itemNumDict [key] > 0) {
				//丢弃武器
				if (DataManager.Instance.itemDataList.itemDict [key].type == EnumItemType.Skill) {
					for (int i = 0; i < (int)itemNumDict[key]; i++) {
						if (index <= posLattice.Count - 1) {
							if (PlayerData.Instance.isAIModel) {
								DropSkillMasterClientLoc (key, posLattice [index], 1);
							} else {
								photonView.RPC ("DropSkillMasterClientRPC", PhotonTargets.MasterClient, key, posLattice [index], 1);
							}
							index++;
						}
					}
				} else if (DataManager.Instance.itemDataList.itemDict [key].type == EnumItemType.Armor) {
					//丢弃防弹衣
					if (durability > 0) {
						if (PlayerData.Instance.isAIModel) {
							DropSkillMasterClientLoc (key, posLattice [index], durability);
						} else {
							photonView.RPC ("DropSkillMasterClientRPC", PhotonTargets.MasterClient, key, posLattice [index], durability);
						}
						index++;
					}
				} else {
					//其他物品
					if (PlayerData.Instance.isAIModel) {
						DropSkillMasterClientLoc (key, posLattice [index], (int)itemNumDict [key]);
					} else {
						photonView.RPC ("DropSkillMasterClientRPC", PhotonTargets.MasterClient, key, posLattice [index], (int)itemNumDict [key]);
					}
					
					index++;
				}
			}
		}	
	}
	
	/// <summary>
	/// Same routing as a death drop: the master client places the item online, and it is placed
	/// locally offline.
	/// </summary>
	public void DropReplaceWeapon (Vector3 pos, string itemId, int num)
	{
		if (!PlayerData.Instance.isAIModel) {
			photonView.RPC ("DropSkillMasterClientRPC", PhotonTargets.MasterClient, itemId, pos, num);			
		} else {
			DropSkillMasterClientLoc (itemId, pos, num);
		}
	}

	/// <summary>
	/// Skill 3003 also restores the stretched camera and removes the infrared sight. Every cancel
	/// hides the weapon model, goes back to idle, and hides the aiming UI.
	/// </summary>
	public void OnCancelSkill (int skillID)
	{
		//移除狙击镜头
		if (skillID == 3003) {
			RestoreCameraStretch ();
			localPlayerActor.RemoveSniperInfrared ();
		}
		localPlayerActor.actor.HideCurWeaponModel ();
		localPlayerActor.actor.SetAction (EnumRoleAction.IDLE);
		HideSkillAssist ();
	}

	public void OnPlaySkill (SkillInfoData skillInfo, Vector3 joyDir)
	{
		//放大狙击镜头
		if (skillInfo.id == 3003) {
			cameraStretch.StopStretch ();
			localPlayerActor.roleData.sniperRange = skillAssist.SniperRange ();		
			// This simplifies to sniperRange / speed. For example, range 30 at speed 60 restores
			// the camera after 0.5 s, about when the shot arrives.
			float delayTime = localPlayerActor.roleData.sniperRange / skillInfo.atkDistance * (skillInfo.atkDistance / skillInfo.speed);
			StartCoroutine (DelayRestoreCameraStretch (delayTime));
			localPlayerActor.RemoveSniperInfrared ();
		}
		
		// Firing stops any running cure. The skill id and scope position are stored on roleData
		// before ReadyOpenFire runs.
		InterruptionSupply ();
		localPlayerActor.roleData.skillID = skillInfo.id;
		localPlayerActor.roleData.scopePosition = GetSkillAssistScopePosition ();
		localPlayerActor.ReadyOpenFire (joyDir);
		HideSkillAssist ();
	}

	private IEnumerator DelayRestoreCameraStretch (float time)
	{
		yield return new WaitForSeconds (time);
		RestoreCameraStretch ();
	}

	public void ShowActionLabel (EnumRoleAction action)
	{
		
	}
}
