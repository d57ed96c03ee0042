/*
 * Abstract archive of binary groups keyed by language and group name, with members to list
 * languages, groups and paths, read or add groups.
 */
using System.Collections.Generic;

namespace LORVOLIA.GameIndependent.Shared.Lang
{
	public abstract class LvBinaryArchive
	{
		public abstract IEnumerable<string> GetLangs();

		public abstract IEnumerable<string> GetGroups(string lang);

		public abstract int GetGroupReadPos(string lang, string group);

		public abstract byte[] GetGroup(string path, string lang, string group);

		public abstract void AddGroup(string lang, string group, byte[] data, bool overwrite = false);

		public abstract IEnumerable<string> GetPaths();
	}
}
