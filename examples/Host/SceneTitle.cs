// Host builder of the Title_NGUI scene: title, lobby, room, store and rank screens (blank art), the music, buttons wired as in the inspector, and the preview, rank cell and room item prefabs.
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterTitle()
	{
		Sound("Audio/bgm_title");
		// BuildTitle is handed over as the builder and runs in full on every build of the scene.
		Engine.RegisterScene("Title_NGUI", BuildTitle);
	}

	static void BuildTitle()
	{
		UILabel L(string name, GameObject parent) { return Part<UILabel>(name, parent); }
		Text T(string name, GameObject parent) { return Part<Text>(name, parent); }
		// B returns the GameObject, not the Button. Callers that need the Button, or want a second
		// listener, fetch it with GetComponent<Button>(), as the rank bar and the Back and Close
		// buttons do.
		GameObject B(string name, GameObject parent, UnityAction call) { var go = Node(name, parent); go.AddComponent<Button>().onClick.AddListener(call); return go; }

		var data = Singleton<DataManager>.Instance;
		// Every shop entry gets a preview prefab for its model and a 1×1 texture for its icon,
		// named after the item id, so store rows and previews have something to show.
		foreach (ShopInfoData entry in data.shopInfoDataList.dataList)
		{
			ItemData item = data.itemDataList.GetData(entry.itemID);
			// Resources.Load gives null when nothing under that path has a PlayerPreview. An entry
			// whose model already loads one is skipped, and its icon texture is not registered
			// either.
			if (Resources.Load<PlayerPreview>(item.modelItem) != null) continue;
			Prefab(item.modelItem, go =>
			{
				var preview = go.AddComponent<PlayerPreview>();
				preview.animator = go.AddComponent<Animator>();
				// the action clip ends in the EventActionOver event
				preview.animator.Events[1] = new List<(float, string)> { (2f, "EventActionOver") };
			});
			Engine.RegisterAsset(item.icon, new Texture2D(1, 1) { name = item.id });
		}
		// The RoomItem prefab is built only when Resources cannot already load it, so a second
		// build leaves the first in place.
		if (Resources.Load("Prefabs/RoomItem") == null)
			Prefab("Prefabs/RoomItem", go =>
			{
				go.AddComponent<PhotonView>();
				var roomItem = go.AddComponent<UIRoomItem>();
				roomItem.headSpr = Part<UISprite>("Head", go);
				roomItem.nickName = L("Name", go);
			});

		var root = Node("UIRoot", null, false);
		var manager = root.AddComponent<UIManager>();
		var title = manager.uiTitle = Part<UITitle>("UITitle", root);
		var main = title.mainRoot = Node("MainRoot", title.gameObject);
		title.playerNameLabel = L("Name", main);
		title.playerLevelLabel = L("Level", main);
		title.goldNumLabel = L("Gold", main);
		title.diamondsNumLabel = L("Diamonds", main);
		title.languageLabel = L("Language", main);
		title.btnOnLine = Node("OnLine", main);
		title.btnStore = Node("Store", main);
		title.btnRank = Node("Rank", main);
		title.draggableRotateTarget = Part<UIDraggableRotate>("Drag", main);
		// Model hangs under the root, not under UITitle, so turning UITitle's object off leaves
		// the model tree as it is.
		title.model = Node("Model", root);
		title.previewModel = Node("Preview", title.model);
		var lobby = title.uiLobby = Part<UILobby>("UILobby", title.gameObject, false);
		lobby.needWaitTimeLabel = L("WaitTime", lobby.gameObject);
		lobby.btnBack = Node("Back", lobby.gameObject);

		var room = title.uiRoom = Part<UIRoomNew>("UIRoomNew", title.gameObject, false);
		room.gameObject.AddComponent<PhotonView>();
		room.roomName = L("RoomName", room.gameObject);
		room.roomMaster = L("RoomMaster", room.gameObject);
		room.photonUI = Node("PhotonUI", room.gameObject);
		// This makes ten room slots, Slot0 to Slot9, each holding its own Loading sprite under
		// PhotonUI.
		for (int i = 0; i < 10; i++)
		{
			var slot = Part<UIRoomLoading>("Slot" + i, room.photonUI);
			slot.loadingSpr = Part<UISprite>("Loading", slot.gameObject);
		}
		room.loadingBG = Node("LoadingBG", room.gameObject);
		room.loadingObj = Node("Loading", room.gameObject, false);
		room.loadingBar = Part<UISprite>("Bar", room.loadingObj);
		room.loadingLabel = L("Label", room.loadingObj);

		var store = manager.uiStore = Part<UIStore>("UIStore", root, false);
		store.btnBack = Node("Back", store.gameObject);
		store.goldLabel = L("Gold", store.gameObject);
		store.grid = Part<UIGrid>("Grid", store.gameObject);
		// The StoreItem row stays inactive as the template that store.storeItem points to. Its
		// children are wired once here, on that template.
		var row = Part<UIStoreItem>("StoreItem", store.gameObject, false);
		store.storeItem = row.gameObject;
		row.nameLabel = L("Name", row.gameObject);
		row.icon = Part<UITexture>("Icon", row.gameObject);
		row.buyInfo = Node("BuyInfo", row.gameObject);
		row.goldNum = L("Price", row.buyInfo);
		row.btnChooseYes = Node("ChooseYes", row.gameObject);
		row.btnChooseNo = Node("ChooseNo", row.gameObject);
		var dialog = store.uiStoreDialog = Part<UIStoreDialog>("UIStoreDialog", store.gameObject, false);
		// dialog.ui is the dialog's own object, so every dialog part hangs directly under the
		// UIStoreDialog.
		dialog.ui = dialog.gameObject;
		// The scale tween is added disabled, so it does not play when the dialog first wakes.
		dialog.gameObject.AddComponent<TweenScale>().enabled = false;
		dialog.nameLabel = L("Name", dialog.ui);
		dialog.propLabel = L("Prop", dialog.ui);
		dialog.previewModel = Node("Preview", dialog.ui);
		dialog.buyInfo = Node("BuyInfo", dialog.ui);
		dialog.btnBuy = Node("Buy", dialog.buyInfo);
		dialog.btnChooseYes = Node("ChooseYes", dialog.ui);
		dialog.btnChooseNo = Node("ChooseNo", dialog.ui);
		dialog.btnClose = Node("Close", dialog.ui);
		dialog.freeGold = Node("FreeGold", dialog.ui);
		dialog.freeGoldLabel = L("FreeGoldLabel", dialog.ui);

		var change = Part<UIPlayerPropChange>("PropChange", root);
		change.propNum = L("Num", change.gameObject);
		change.propChangeNum = L("Change", change.gameObject);
		// The alpha tween starts disabled. When it finishes, it calls ChangePropOver on the
		// UIPlayerPropChange by name, so that method must keep its name.
		var fade = change.propChangeNum.gameObject.AddComponent<TweenAlpha>();
		fade.enabled = false;
		fade.onFinished.Add(new EventDelegate(change, "ChangePropOver"));

		// the UGUI rank screen, opened by UIManager or by the UGUI title bar
		var canvas = Node("Canvas", null, false);
		// manager.uiRank holds the GameObject, not a component. UIRank and RankListController
		// share that object.
		var rankRoot = manager.uiRank = Node("UIRank", canvas, false);
		var close = rankRoot.AddComponent<UIRank>();
		var ranks = rankRoot.AddComponent<RankListController>();
		var bar = Part<UIMainTitle>("UIMainTitle", main);
		bar.UIRank = rankRoot;
		// UIMainTitle and UIRank each hold the other's GameObject: bar.UIRank is the rank screen
		// and close.UIMain is the bar.
		close.UIMain = bar.gameObject;
		bar.RankButton = B("RankButton", bar.gameObject, bar.ClickRankButton).GetComponent<Button>();
		// The four board buttons pass indexes 1 to 4: today's wins, today's defeats, the week's
		// wins and the week's defeats.
		ranks.todaywinButton = B("TodayWin", rankRoot, () => ranks.OnClickIndexButton(1));
		ranks.todayDefeatButton = B("TodayDefeat", rankRoot, () => ranks.OnClickIndexButton(2));
		ranks.weekwinButton = B("WeekWin", rankRoot, () => ranks.OnClickIndexButton(3));
		ranks.weekDefeatButton = B("WeekDefeat", rankRoot, () => ranks.OnClickIndexButton(4));
		// Back and Close each call both: UIRank shows the title bar again, UIManager the title it hid
		B("Back", rankRoot, ranks.OnClickBack).GetComponent<Button>().onClick.AddListener(close.ClickCloseButton);
		// UnityEvent listeners run in the order they were added, so Back calls OnClickBack first
		// and Close calls ClickCloseButton first.
		B("Close", rankRoot, close.ClickCloseButton).GetComponent<Button>().onClick.AddListener(ranks.OnClickBack);
		ranks.wintext = Node("WinText", rankRoot);
		// WinText and YesterdayText start shown, while DefeatText and LastWeekText start hidden.
		ranks.defeat = Node("DefeatText", rankRoot, false);
		ranks.yestodaytext = Node("YesterdayText", rankRoot);
		ranks.lastweektext = Node("LastWeekText", rankRoot, false);
		ranks.rankListScroller = Part<EnhancedScroller>("Scroller", rankRoot);

		var me = Part<PlayerRankInfo>("PlayerRankInfo", rankRoot);
		ranks.playerRankInfo = me.gameObject;
		me.PlayerRankText = T("Rank", me.gameObject);
		me.PlayerRankText.gameObject.AddComponent<UGUILocalize>().key = "IDS_DES_NOT_RANKED";
		me.PlayerNameText = T("Name", me.gameObject);
		me.PlayerVarText = T("Var", me.gameObject);
		me.PlayerAwardText = T("Award", me.gameObject);

		var image = Part<RankAwardImage>("RankAwardImage", rankRoot);
		ranks.rankAwardImage = image.gameObject;
		// Chained assignment makes ranks.awardImage and image.AwardImage the same node. The same
		// holds for the CantAward nodes and, further down, for the award button nodes.
		ranks.awardImage = image.AwardImage = Node("Award", image.gameObject);
		image.awardranktext = T("Rank", image.AwardImage);
		ranks.cantAwardImage = image.CantAwardImage = Node("CantAward", image.gameObject);
		image.cantawardranktext = T("Rank", image.CantAwardImage);
		image.noaward = Node("NoAward", image.gameObject);
		image.hadaward = Node("HadAward", image.gameObject);

		var claim = Part<RankAwardButton>("RankAwardButton", rankRoot);
		ranks.rankAwardButton = claim.gameObject;
		// Only the Award node is a Button, wired to OnClickAwardButton. CantAward and Already are
		// plain nodes that are only shown or hidden.
		ranks.awardButton = claim.AwardButton = B("Award", claim.gameObject, ranks.OnClickAwardButton);
		ranks.cantAwardButton = claim.CantAwardButton = Node("CantAward", claim.gameObject);
		ranks.arlreadyAward = claim.ArlreadyAward = Node("Already", claim.gameObject);

		var countDown = ranks.rankCountDown = Part<RankCountDown>("RankCountDown", rankRoot);
		ranks.countDownText = T("Title", countDown.gameObject);
		// There is one Text per digit, two each for days, hours, minutes and seconds.
		countDown.day00 = T("Day0", countDown.gameObject);
		countDown.day01 = T("Day1", countDown.gameObject);
		countDown.hour00 = T("Hour0", countDown.gameObject);
		countDown.hour01 = T("Hour1", countDown.gameObject);
		countDown.min00 = T("Min0", countDown.gameObject);
		countDown.min01 = T("Min1", countDown.gameObject);
		countDown.sec00 = T("Sec0", countDown.gameObject);
		countDown.sec01 = T("Sec1", countDown.gameObject);

		if (Resources.Load("Prefabs/RankCell") == null)
			Prefab("Prefabs/RankCell", c =>
			{
				var cell = c.AddComponent<RankCell>();
				// EnhancedScroller's GetCellView matches recycled views on cellIdentifier, so
				// cells made from this prefab are reused under the string "RankCell".
				cell.cellIdentifier = "RankCell";
				cell.no1 = Node("No1", c);
				cell.no2 = Node("No2", c);
				cell.no3 = Node("No3", c);
				cell.BGno1 = Node("BG1", c);
				cell.BGno2 = Node("BG2", c);
				cell.BGno3 = Node("BG3", c);
				cell.BGnoOther = Node("BGOther", c);
				cell._rank = T("Rank", c);
				cell._name = T("Name", c);
				cell._var = T("Var", c);
				cell._gold = T("Gold", c);
			});
		// This load picks up the RankCell prefab whether it was just built or already existed.
		ranks.rankCellPrefab = Resources.Load<RankCell>("Prefabs/RankCell");

		Music("bgm_title");
		// The canvas is switched on before the UIRoot, so the rank screen's components wake before
		// UIManager.
		canvas.SetActive(true);
		root.SetActive(true);
	}
}
