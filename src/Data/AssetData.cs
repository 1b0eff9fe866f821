// Base of the table list assets: dataList holds the rows decoded from a JSON array of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using EvroLio.Utils;

namespace Data {
	public class AssetData<T> : ScriptableObject {
		public List<T> dataList = new List<T>();

		public virtual void ParseRawManual(string jsonString) {
			ArrayList rows = FCJson.jsonDecode(jsonString) as ArrayList;
			if (rows == null) {
				Debug.LogError("[AssetData] " + typeof(T).Name + ": the data is not a JSON array");
				return;
			}
			dataList.Clear();
			foreach (object row in rows) {
				dataList.Add((T)ConvertData(row));
			}
		}

		// Fills the row's public fields from the keys of the same name; missing keys keep the
		// field's default.
		protected virtual object ConvertData(object obj) {
			Hashtable data = obj as Hashtable;
			object row = Activator.CreateInstance(typeof(T));
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (data.ContainsKey(field.Name)) {
					field.SetValue(row, ConvertValue(data[field.Name], field.FieldType));
				}
			}
			return row;
		}

		// Arrays come from JSON arrays or comma-separated text; enums from numbers or names.
		private static object ConvertValue(object value, Type type) {
			if (value == null) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsArray) {
				IList items = value as IList ?? value.ToString().Split(',');
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++) {
					array.SetValue(ConvertValue(items[i], element), i);
				}
				return array;
			}
			if (type.IsEnum) {
				return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value));
			}
			if (type == typeof(string)) {
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (type == typeof(bool) && !(value is bool) && !(value is string)) {
				return Convert.ToDouble(value) != 0;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
