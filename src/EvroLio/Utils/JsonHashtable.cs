using System.Collections;

namespace EvroLio.Utils
{
	/// <summary>
	/// Hashtable with ValueList added for query Json objects.
	/// </summary>
	public class JsonHashtable : Hashtable
	{
		/// <summary>
		/// Holds values in order beside the hash entries. It is kept separately and is not synced
		/// with the table's own entries.
		/// </summary>
		public ArrayList ValueList = new ArrayList();
	}
}
