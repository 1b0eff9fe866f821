// Builds table list assets from the raw JSON that the [DataFromJson] of each list's row class names.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace EvroLio.Utils {
	public class DataFromJsonImporter {
		// A jsonPath starting with "Assets/" is taken from the folder holding assetsRoot when
		// assetsRoot is the Assets folder itself; any other path is relative to assetsRoot.
		public static ScriptableObject Import(Type listType, string assetsRoot) {
			DataFromJsonAttribute attr = RowAttribute(listType);
			if (attr == null) {
				throw new ArgumentException(listType.Name + " has no row class marked [DataFromJson]");
			}
			string root = Path.GetFullPath(assetsRoot).TrimEnd('/', '\\');
			string path = attr.jsonPath.Replace('\\', '/');
			if (path.StartsWith("Assets/") && Path.GetFileName(root) == "Assets") {
				root = Path.GetDirectoryName(root);
			}
			ScriptableObject list = ScriptableObject.CreateInstance(listType);
			list.name = listType.Name;
			listType.GetMethod("ParseRawManual").Invoke(list, new object[] { File.ReadAllText(Path.Combine(root, path)) });
			return list;
		}

		// Sets every public field of target whose type is a table list.
		public static void FillTables(MonoBehaviour target, string assetsRoot) {
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (RowAttribute(field.FieldType) != null) {
					field.SetValue(target, Import(field.FieldType, assetsRoot));
				}
			}
		}

		// The [DataFromJson] of T for a type deriving from Data.AssetData<T>.
		private static DataFromJsonAttribute RowAttribute(Type listType) {
			for (Type t = listType; t != null; t = t.BaseType) {
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Data.AssetData<>)) {
					return Attribute.GetCustomAttribute(t.GetGenericArguments()[0], typeof(DataFromJsonAttribute)) as DataFromJsonAttribute;
				}
			}
			return null;
		}
	}
}
