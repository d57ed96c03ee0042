// Stand-in for the SmartFox 2X client: events (BaseEvent, SFSEvent, SFSBuddyEvent) and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		private string type;
		private Hashtable arguments;

		public BaseEvent(string type, Hashtable args)
		{
			this.type = type;
			arguments = args ?? new Hashtable();
		}

		public string Type { get { return type; } }
		public Hashtable Params { get { return arguments; } }

		public override string ToString() { return type; }
	}

	/// <summary>
	/// SFSEvent and SFSBuddyEvent only hold type names here; in the SmartFox client both derive
	/// from BaseEvent and are the events that get dispatched.
	/// </summary>
	public class SFSEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string SOCKET_ERROR = "socketError";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string PING_PONG = "pingPong";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string USER_ENTER_ROOM = "userEnterRoom";
		public const string USER_EXIT_ROOM = "userExitRoom";
		public const string PUBLIC_MESSAGE = "publicMessage";
		public const string PRIVATE_MESSAGE = "privateMessage";
		public const string ADMIN_MESSAGE = "adminMessage";
		public const string MODERATOR_MESSAGE = "moderatorMessage";
	}

	public class SFSBuddyEvent
	{
		public const string BUDDY_ADD = "buddyAdd";
		public const string BUDDY_REMOVE = "buddyRemove";
		public const string BUDDY_ERROR = "buddyError";
		public const string BUDDY_LIST_INIT = "buddyListInit";
		public const string BUDDY_ONLINE_STATE_UPDATE = "buddyOnlineStateUpdate";
	}
}
