// Stand-in for the SmartFox 2X client: the requests, keeping those of their arguments that are read back.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public class ExtensionRequest : IRequest
	{
		public readonly string Command;
		public readonly ISFSObject Parameters;

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			Command = extCmd;
			Parameters = parameters;
		}
	}

	/// <summary>
	/// Drops every argument here; the SmartFox request builds a login message from the user name,
	/// password, zone and parameters.
	/// </summary>
	public class LoginRequest : IRequest
	{
		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters) { }
	}

	public class PublicMessageRequest : IRequest
	{
		public readonly Room TargetRoom;

		public PublicMessageRequest(string message, ISFSObject parameters, Room targetRoom) { TargetRoom = targetRoom; }
	}

	public class PrivateMessageRequest : IRequest
	{
		public PrivateMessageRequest(string message, int recipientId) { }
	}

	public class LeaveRoomRequest : IRequest
	{
		public readonly Room Room;

		public LeaveRoomRequest(Room room) { Room = room; }
	}
}

namespace Sfs2X.Requests.Buddylist
{
	public class GoOnlineRequest : IRequest
	{
		public GoOnlineRequest(bool online) { }
	}
}
