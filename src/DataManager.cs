/*
 * Holds the game's data tables as a singleton. Awake initializes the table fields together, and
 * the comma-separated word lists are loaded from text resources on first access. The random
 * nickname helpers draw a uniformly chosen entry, either from the loaded nickname text or from the
 * robot name list.
 */
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    public GlobalConfig _globalConfig;

	private string[] _badCharactersRules = null;
	private const string k_badCharactersPath = "Data/NicknameRule/BadCharacters";
	public string[] BadCharactersRules
	{
		get
		{
			// The resource is loaded only when the cache is null or empty, and later reads reuse
			// the split array. Each comma-separated entry becomes one rule string.
			if(_badCharactersRules == null || _badCharactersRules.Length == 0)
			{ 
				TextAsset textAsset = EvroLio.ResourceLoader.Load(k_badCharactersPath) as TextAsset;
				_badCharactersRules = textAsset.text.Split(',');
			}
			return _badCharactersRules;
		}
	}

    public SkillInfoList skillInfoList;
    public PoisonRingInfoList poisonRingInfoList;
    public ItemDataList itemDataList;
    public ItemRefreshGroupList itemRefreshGroupList;
    public ItemRefreshIdList itemRefreshIdList;
	public NickNameDataList nickNameDataList;
    public RobotNameList robotNameList;
    public RankReawrdList rankRewardList;
    public ShopInfoDataList shopInfoDataList;
    public PlayerLevelDataList playerLevelDataList;

    public ErrorDefineList errorDefineList;

    public RankAwardList rankAwardList;

    public string[] _namesCharacters = null;

    public GlobalConfig CurGlobalConfig
	{
		get { return _globalConfig; }
	}

	public string[] NamesCharacters
	{
		get
		{
			if (_namesCharacters == null || _namesCharacters.Length == 0)
			{
				TextAsset textAsset = EvroLio.ResourceLoader.Load("Data/NickNameData/NickNames") as TextAsset;
				_namesCharacters = textAsset.text.Split(',');
			}

			return _namesCharacters;
		}
	}

    public string GetRandomNickName()
    {
		// Random.Range with int arguments excludes the upper bound, so the index stays between 0
		// and Length - 1.
		int rIndex = Random.Range(0, NamesCharacters.Length);
		return NamesCharacters[rIndex];
    }

	public string GetRandomRobotNickName()
	{
		int rIndex = Random.Range(0, robotNameList.dataList.Count);
		return robotNameList.dataList[rIndex].name;
	}

	void Awake()
	{
        // Awake runs before Start on components loaded in the same scene, so these tables are
        // ready for their Start methods. Lists not named here are not initialized by this class.
        CurGlobalConfig.InitMap();

        itemDataList.InitData();
        itemRefreshGroupList.InitData();
        itemRefreshIdList.InitData();
	
        skillInfoList.InitData();

        rankRewardList.InitData();

        playerLevelDataList.InitData();

        rankAwardList.InitData();
	}

	void Start()
	{


	}

	void InitData()
	{
	}
	
	void Update()
	{
	
	}
}
