// Error table: server error codes and their localization ids, read by Utils.GetErrorIDS.
using System.Collections;
using Data;

public class ErrorDefineList : AssetData<ErrorDefine> {
	protected override object ConvertData(object obj) {
		Hashtable data = obj as Hashtable;
		return new ErrorDefine((int)data["errorCode"], data["ids"] as string);
	}
}
