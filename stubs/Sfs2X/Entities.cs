// Stand-in for the SmartFox 2X client: the entities (Room, User, Buddy) and their managers.
using System.Collections.Generic;

namespace Sfs2X.Entities
{
	/// <summary>
	/// These are classes here; the SmartFox client declares Room, User and Buddy as interfaces,
	/// implemented by SFSRoom, SFSUser and SFSBuddy.
	/// </summary>
	public class Room
	{
		public Room(string name) { Name = name; }

		public string Name { get; private set; }
		public int UserCount { get; private set; }
	}

	public class User
	{
		public int Id { get; }
		public string Name { get; }
		public bool IsItMe { get; }
	}

	public class Buddy
	{
	}
}

namespace Sfs2X.Entities.Managers
{
	using Sfs2X.Entities;

	public class BuddyManager
	{
		private List<Buddy> buddyList = new List<Buddy>();

		public List<Buddy> BuddyList { get { return buddyList; } }
		public bool MyOnlineState { get; private set; }
	}

	public class RoomManager
	{
		private List<Room> rooms = new List<Room>();

		public Room GetRoomByName(string name)
		{
			return rooms.Find(r => r.Name == name);
		}
	}

	public class UserManager
	{
		private List<User> users = new List<User>();

		public User GetUserByName(string name)
		{
			return users.Find(u => u.Name == name);
		}

		public bool ContainsUserName(string name)
		{
			return GetUserByName(name) != null;
		}
	}
}
