// Stand-in for the SmartFox 2X client: ISFSObject and SFSObject, a plain keyed store of values.
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Declares four members only; the SmartFox interface also declares the Put methods and getters
	/// for every other data type.
	/// </summary>
	public interface ISFSObject
	{
		int GetInt(string key);
		long GetLong(string key);
		bool ContainsKey(string key);
		string GetDump();
	}

	public class SFSObject : ISFSObject
	{
		private Dictionary<string, object> values = new Dictionary<string, object>();

		public void PutInt(string key, int val) { values[key] = val; }
		public void PutSFSObject(string key, ISFSObject val) { values[key] = val; }

		public int GetInt(string key) { return values.ContainsKey(key) ? (int)values[key] : 0; }
		public long GetLong(string key) { return values.ContainsKey(key) ? System.Convert.ToInt64(values[key]) : 0; }
		public bool GetBool(string key) { return values.ContainsKey(key) && (bool)values[key]; }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }

		public string GetDump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in values)
			{
				ISFSObject child = entry.Value as ISFSObject;
				sb.Append(entry.Key).Append(": ").Append(child != null ? "{" + child.GetDump() + "}" : System.Convert.ToString(entry.Value)).Append("; ");
			}
			return sb.ToString();
		}
	}
}
