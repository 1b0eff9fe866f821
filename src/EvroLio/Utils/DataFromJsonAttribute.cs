// Marks a table row class with its list asset type, the raw JSON the list is built from and the asset path.
using System;

namespace EvroLio.Utils {
	[AttributeUsage(AttributeTargets.Class)]
	public class DataFromJsonAttribute : Attribute {
		public Type listType;
		public string jsonPath;
		public string assetPath;

		public DataFromJsonAttribute(Type listType) {
			this.listType = listType;
		}
	}
}
