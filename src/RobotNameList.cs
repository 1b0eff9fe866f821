// Bot nickname table; DataManager draws names from dataList.
using Data;

public class RobotNameList : AssetData<RobotNameData> {
}
