// Row of robot_name.json: one bot nickname.
using EvroLio.Utils;

[System.Serializable]
[DataFromJson(typeof(RobotNameList), jsonPath = @"Assets/Data/Raw/robot_name.json", assetPath = @"Assets/Data/RobotNameList.asset")]
public class RobotNameData {
	public int id;
	public string name;
}
