// Stand-in for the SmartFox 2X client: the requests, which hold what they were given.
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

	public class LoginRequest : IRequest
	{
		public readonly string UserName, Password, ZoneName;
		public readonly ISFSObject Parameters;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			UserName = userName;
			Password = password;
			ZoneName = zoneName;
			Parameters = parameters;
		}
	}

	public class PublicMessageRequest : IRequest
	{
		public readonly string Message;
		public readonly ISFSObject Parameters;
		public readonly Room TargetRoom;

		public PublicMessageRequest(string message, ISFSObject parameters, Room targetRoom)
		{
			Message = message;
			Parameters = parameters;
			TargetRoom = targetRoom;
		}
	}

	public class PrivateMessageRequest : IRequest
	{
		public readonly string Message;
		public readonly int RecipientId;

		public PrivateMessageRequest(string message, int recipientId)
		{
			Message = message;
			RecipientId = recipientId;
		}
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
		public readonly bool Online;

		public GoOnlineRequest(bool online) { Online = online; }
	}
}
