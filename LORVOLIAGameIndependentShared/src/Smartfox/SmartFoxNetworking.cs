/*
 * Wraps one SmartFox client in a Unity component that connects, logs in, keeps a heartbeat, routes
 * server extension responses and runs a small chat and buddy layer, reporting results through C#
 * events. Public calls (Connect, Login, SendChatMessage, LeaveChannel, SendCustomRequest) push
 * requests to the client. The client's events are dispatched from FixedUpdate into the private
 * OnSmartFox handlers, which update mConnectionState and the mJoinedChannels map and then raise
 * the public events. The expected order is Connect, wait for ConnectionSucceeded, then Login, then
 * wait for LoggedIn; Login refuses to run outside the Connected state. Chat channels are string
 * keys whose first character marks a room or a private conversation, and the room named by
 * sIgnoreChannel is kept out of chat bookkeeping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Requests.Buddylist;

namespace LORVOLIA.GameIndependent.Shared.Smartfox
{
	/// <summary>
	/// SmartFoxNetworking is the central Smartfox communication object.
	/// Use the event properties to register callbacks for connect/login
	/// login events.
	/// </summary>
	[AddComponentMenu("LORVOLIA/GameIndependent/Smartfox Networking")]
	public class SmartFoxNetworking : MonoBehaviour
	{
		/// <summary>
		/// These prefixes decide how channel keys and chat input are parsed: "#lobby" is a room
		/// channel, "%bob" is a private channel with user bob, and "/who" is a local command.
		/// SendChatMessage and LeaveChannel branch on the first character.
		/// </summary>
		public static char cRoomChatPrefix = '#';		// Room chat channels are indicated with this prefix as first character
		public static char cUserChatPrefix = '%';		// User chat channels are indicated with this prefix as first character
		public static char cChatCommandPrefix = '/';	// Chat commands are indicated with this prefix as first character
		/// <summary>
		/// The room join, enter, exit and message handlers return early for a room with exactly
		/// this name, and PlayerCount reads this room's user count.
		/// </summary>
		public static string sIgnoreChannel = "***";	// If the client joins a room with this name, no events will be sent
		
		/// <summary>
		/// Holds the chat history for one channel. Each constructor sets either room or user and
		/// leaves the other null, and messages only grows through AddMessage.
		/// </summary>
		public class ChatChannel
		{
			public class Message
			{
				public readonly string name;
				public readonly string message;
				
				public Message(string name, string message)
				{
					this.name = name;
					this.message = message;
				}
			}
			
			public Room room;
			public User user;
			public List<Message> messages;
			
			public ChatChannel(Room room)
			{
				this.room = room;
				messages = new List<Message>();
			}
			
			public ChatChannel(User user)
			{
				this.user = user;
				messages = new List<Message>();
			}
			
			public void AddMessage(string name, string message)
			{
				messages.Add(new Message(name, message));
			}
		};
		
		/// <summary>
		/// Gates which calls are allowed. Connect sets Connecting, a successful CONNECTION event
		/// gives Connected, Login gives LoggingIn and the LOGIN event gives LoggedIn. Login errors
		/// and logout fall back to Connected, while failed connects, lost connections, socket
		/// errors and Disconnect return to Disconnected.
		/// </summary>
		public enum State
		{
			Disconnected,
			Connecting,
			Connected,
			LoggingIn,
			LoggedIn
		}
		
		public delegate void CustomResponseHandler(SmartFoxNetworking client, string cmd, Hashtable parameters);
		public delegate void SimpleSmartFoxEvent(SmartFoxNetworking client);
		public delegate void ParameterizedSmartFoxEvent(SmartFoxNetworking client, Hashtable parameters);

		/// <summary>
		/// These are extension command names exchanged with the server. Replies carrying these
		/// names are handled inside OnSmartFoxExtensionResponse and never reach the custom handler
		/// maps.
		/// </summary>
		private static string cRegisterServerString = "register";
		private static string cHeartbeatRequestString = "ping";
		private static string cHeartbeatResponseString = "pong";
		
		public int LastHeartBeatLatency { get { return lastHeartBeatLatency; } }
	
		/// <summary>
		/// Set to true when a ping is sent and cleared when the pong arrives, so a flag that is
		/// still true at the next ping means a reply was missed.
		/// </summary>
		private bool bWaitingForHeartBeat = false;
		private int lastHeartBeatLatency = 0;
		/// <summary>
		/// Holds the UTC ticks (100 ns units) of the last ping; they are subtracted from the pong
		/// arrival time to get lastHeartBeatLatency in milliseconds.
		/// </summary>
		private long lastHeartBeatRequestTicks = 0;
		
		
		private SmartFox mSmartFox;
		private State mConnectionState = State.Disconnected;
		/// <summary>
		/// Holds the single live instance, set in Awake; Instance returns null until some component
		/// has woken.
		/// </summary>
		private static SmartFoxNetworking mInstance;
		private User mMyself;
		/// <summary>
		/// Read from the "cwuid" integer of the login data in OnSmartFoxLogin.
		/// </summary>
		private int mMyCWUID;

		private ISFSObject loginData;
		
		/// <summary>
		/// Maps a channel key such as "#lobby" or "%bob" to its history. It is filled by room joins
		/// and private messages, and cleared on connection loss, logout and socket error.
		/// </summary>
		private Dictionary<string, ChatChannel> mJoinedChannels = new Dictionary<string, ChatChannel>();
		/// <summary>
		/// ActiveChannel receives plain chat input and admin messages. DefaultChannel is the first
		/// room joined, and ActiveChannel falls back to it when the active channel is left.
		/// </summary>
		public string ActiveChannel = "";
		public string DefaultChannel = "";
		
		/// <summary>
		/// Maps an exact command name to its handler chain; several handlers for one command are
		/// combined into one multicast delegate.
		/// </summary>
		private Dictionary<string, CustomResponseHandler> customResponseHandlers = new Dictionary<string, CustomResponseHandler>();
		/// <summary>
		/// Keys are a prefix plus ".", so "shop" is stored as "shop." and matches commands such as
		/// "shop.buy".
		/// </summary>
		private Dictionary<string, CustomResponseHandler> customResponseMultiHandlers = new Dictionary<string, CustomResponseHandler>();


        public static SmartFoxNetworking Instance { get { return mInstance; } }

        public List<Buddy> BuddyList { get	{ return mSmartFox.BuddyManager.BuddyList; } }
        /// <summary>
        /// The getter reads the buddy manager's current state; the setter only sends a
        /// GoOnlineRequest and does not change the value locally.
        /// </summary>
        public bool BuddyOnlineStatus { get { return mSmartFox.BuddyManager.MyOnlineState; } set { SendSmartfoxRequest(new GoOnlineRequest(value)); } }
		
        public int MyCWUID { get { return mMyCWUID; } }
		/// <summary>
		/// mMyself is assigned in OnSmartFoxLogin, so this throws before the first successful
		/// login.
		/// </summary>
		public string MyUserName { get { return mMyself.Name; } }
		
		public ISFSObject LoginData { get { return loginData; } }
		   
		public State ConnectionState { get { return mConnectionState; } }
		public Dictionary<string, ChatChannel> JoinedChannels { get	{ return mJoinedChannels; } }
		
		#region SmartFox Event Handling
		
		public event SimpleSmartFoxEvent ConnectionSucceeded;
		public event SimpleSmartFoxEvent ConnectionFailed;
		public event SimpleSmartFoxEvent Disconnected;
		public event SimpleSmartFoxEvent LoggedIn;
		public event SimpleSmartFoxEvent LoggedOut;
		public event ParameterizedSmartFoxEvent LoginFailed;
		
		public event SimpleSmartFoxEvent RegisterServerSucceeded;
		public event SimpleSmartFoxEvent RegisterServerFailed;
		
		public event ParameterizedSmartFoxEvent ChatJoinRoom;
		public event ParameterizedSmartFoxEvent ChatMessage;
		public event ParameterizedSmartFoxEvent ChatUserJoin;
		public event ParameterizedSmartFoxEvent ChatUserLeave;
		public event ParameterizedSmartFoxEvent ChatCommand;
		
		public event SimpleSmartFoxEvent BuddyListUpdate;

        public int PlayerCount
        {
            get
            {
                // Looks up the room named by sIgnoreChannel in the client's room manager; when the
                // room is unknown there, the count is 0.
                Room globalRoom = mSmartFox.RoomManager.GetRoomByName(sIgnoreChannel);
                return globalRoom == null ? 0 : globalRoom.UserCount;
            }
        }
		
		#endregion
		
		/// <summary>
		/// Creates the client and subscribes the class's handlers to its events. Connect calls this
		/// on first use and again after ConnectTimeout has dropped the previous client.
		/// </summary>
		private void NewSmartFoxClient()
		{
			DebugLog.DebugLog.Info("Instantiate a new smartfox client");
			mSmartFox = new SmartFox();
			
			// Add all the core engine event handlers
			//
			mSmartFox.AddEventListener(SFSEvent.CONNECTION, OnSmartFoxConnection);
			mSmartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnSmartFoxConnectionLost);
			mSmartFox.AddEventListener(SFSEvent.LOGIN, OnSmartFoxLogin);
			mSmartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnSmartFoxLoginError);
			mSmartFox.AddEventListener(SFSEvent.LOGOUT, OnSmartFoxLogout);
			mSmartFox.AddEventListener(SFSEvent.SOCKET_ERROR, OnSmartFoxSocketError);
			mSmartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSmartFoxExtensionResponse);
			mSmartFox.AddEventListener(SFSEvent.PING_PONG, OnSmartFoxPingPong);
			
			// Add Rooms related event handlers
			//
			mSmartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnSmartFoxRoomJoin);
			mSmartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnSmartFoxRoomJoinError);
			mSmartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnSmartFoxRoomEnter);
			mSmartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnSmartFoxRoomExit);
			mSmartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnSmartFoxRoomMessage);
			mSmartFox.AddEventListener(SFSEvent.PRIVATE_MESSAGE, OnSmartFoxPrivateMessage);
			mSmartFox.AddEventListener(SFSEvent.ADMIN_MESSAGE, OnSmartFoxAdminMessage);
			mSmartFox.AddEventListener(SFSEvent.MODERATOR_MESSAGE, OnSmartFoxAdminMessage);
			
			// Buddy related events
			mSmartFox.AddEventListener(SFSBuddyEvent.BUDDY_ADD,OnSmartFoxBuddyAdd);
			mSmartFox.AddEventListener(SFSBuddyEvent.BUDDY_REMOVE,OnSmartFoxBuddyRemove);
			mSmartFox.AddEventListener(SFSBuddyEvent.BUDDY_ERROR,OnSmartFoxBuddyError);
			mSmartFox.AddEventListener(SFSBuddyEvent.BUDDY_LIST_INIT,OnSmartFoxBuddyListInit);
			mSmartFox.AddEventListener(SFSBuddyEvent.BUDDY_ONLINE_STATE_UPDATE, OnSmartFoxBuddyOnline);
			
			mConnectionState = State.Disconnected;
		}
		
		/// <summary>
		/// Allows only one component: a second one logs a warning and destroys itself (the
		/// component, not its GameObject) before it can overwrite mInstance.
		/// </summary>
		public void Awake()
		{
			if(mInstance != null)
			{
				DebugLog.DebugLog.Warn("Someone tries to instantiate another smartfox client");
				UnityEngine.Object.Destroy(this);
				return;
			}
			
			mInstance = this;
		}
		
		/// <summary>
		/// Disconnects only when the client exists and reports itself connected; OnApplicationQuit
		/// reuses this so the socket is also closed on exit.
		/// </summary>
		public void OnDestroy()
		{
			if(mSmartFox != null && mSmartFox.IsConnected)
			{
				DebugLog.DebugLog.Info("Shutting down SmartFox");
				mSmartFox.Disconnect();
			}
		}
		
		public void OnApplicationQuit()
		{
			this.OnDestroy(); 
		}
		
		/// <summary>
		/// Pumps the SmartFox event queue every physics step, so each OnSmartFox handler, and the
		/// public events it raises, runs inside FixedUpdate on the main thread.
		/// </summary>
		public void FixedUpdate()
		{
			ProcessEvents();
		}
		
		private void ProcessEvents()
		{
			if(mSmartFox != null)
				mSmartFox.ProcessEvents();
		}
		
		/// <summary>
		/// Sends one ping. OnSmartFoxLogin makes the first call, and after a pong arrives
		/// InvokeRepeating repeats it every 10 s. Outside LoggedIn it does nothing. It still sends
		/// a new ping while the previous one is unanswered, only logging the skip.
		/// </summary>
		private void Heartbeat()
		{						
			if(mConnectionState != State.LoggedIn)
				return;
			
			if(Application.isEditor)
				DebugLog.DebugLog.Verbose("Ping?");
			
			if(bWaitingForHeartBeat)
			{
				DebugLog.DebugLog.Warn("Skipped a heartbeat!");
			}
			
			bWaitingForHeartBeat = true;
			
			SFSObject msg = new SFSObject();
			mSmartFox.Send(new ExtensionRequest(cHeartbeatRequestString, msg));
						
			// The timestamp is taken after Send returns, so time spent inside Send is not counted
			// in the latency.
			lastHeartBeatRequestTicks = DateTime.UtcNow.Ticks;
		}
		
		/// <summary>
		/// Any existing connection or attempt is torn down first, so calling Connect twice restarts
		/// the attempt instead of stacking two. The result arrives later through
		/// ConnectionSucceeded or ConnectionFailed.
		/// </summary>
		public void Connect(String sHost, short nPort)
		{
			if(mSmartFox == null)
			{
				NewSmartFoxClient();
			}
			
			if(mConnectionState != State.Disconnected)
			{
				Disconnect();
			}
			
			mConnectionState = State.Connecting;
			mSmartFox.Connect(sHost, nPort);
		}
		
		/// <summary>
		/// Works like the two-argument Connect but also schedules ConnectTimeout after fTimeout
		/// seconds; OnSmartFoxConnection and Disconnect cancel it when the attempt ends first.
		/// </summary>
		public void Connect(String sHost, short nPort, float fTimeout)
		{
			if(mSmartFox == null)
			{
				NewSmartFoxClient();
			}
			
			if(mConnectionState != State.Disconnected)
			{
				Disconnect();
			}

			mConnectionState = State.Connecting;
			mSmartFox.Connect(sHost, nPort);
			
			// Register connect timeout
			Invoke("ConnectTimeout", fTimeout);
		}
		
		/// <summary>
		/// Turns an unanswered attempt into a normal failure by feeding OnSmartFoxConnection a fake
		/// CONNECTION event with success false, so listeners get ConnectionFailed. It then destroys
		/// the socket, removes all listeners and nulls the client, so later events from that client
		/// are not dispatched and the next Connect builds a new one.
		/// </summary>
		private void ConnectTimeout()
		{
			// Timeout reached - If not connected yet, fail connection attempt
			if(mConnectionState == State.Connected) return;
			
			// Make up a results table
			Hashtable results 	= new Hashtable();
			results["success"]	= false;
			results["reason"]	= "Connect timeout";
			
			// Fire off a simulated SmartFox connection event
			BaseEvent evt 		= new BaseEvent(SFSEvent.CONNECTION, results);
			
			OnSmartFoxConnection(evt);
			
			// Properly shutdown the connection attempt
			if(mSmartFox.IsConnected || mSmartFox.IsConnecting)
			{
				mSmartFox.Disconnect();
			}
			mSmartFox.GetSocketEngine().Destroy();
			mSmartFox.RemoveAllEventListeners();
			
			// Make sure that no events are dispatched, destroy object
			mSmartFox = null;
		}
		
		/// <summary>
		/// Sets Disconnected at once instead of waiting for a server event, and cancels a pending
		/// timeout so it cannot fire against a later attempt.
		/// </summary>
		public void Disconnect()
		{
			if(mSmartFox != null && (mSmartFox.IsConnected || mSmartFox.IsConnecting))
			{
				mSmartFox.Disconnect();
			}
			
			if(IsInvoking("ConnectTimeout"))
				CancelInvoke("ConnectTimeout");
			
			mConnectionState = State.Disconnected;
		}
		
		public void Login(string sLogin, string sPassword, string sZone)
		{
			Login(sLogin, sPassword, sZone, null);
		}
		/// <summary>
		/// Requires the Connected state; otherwise it logs an error and sends nothing. The password
		/// is sent as a SHA-1 digest in lowercase hex, so its 20 bytes become 40 characters.
		/// paramsObj is passed through to the LoginRequest and may be null.
		/// </summary>
		public void Login(string sLogin, string sPassword, string sZone, ISFSObject paramsObj)
		{
			if(mConnectionState != State.Connected)
			{
				
				DebugLog.DebugLog.Error("Can't Login while not in Connected state!");
				return;
			}
			DebugLog.DebugLog.Info("Logging into zone " + sZone + " as " + sLogin);
			
			System.Security.Cryptography.SHA1CryptoServiceProvider sha;
			sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
			byte[] b = System.Text.Encoding.UTF8.GetBytes(sPassword);
			byte[] hash = sha.ComputeHash(b);
			string hashResult = null;
			// Each byte is formatted in base 16 and left-padded: 10 gives "a", which becomes "0a",
			// so every byte takes two characters. hashResult starts as null, and string
			// concatenation treats null as empty.
			for (int i = 0; i < hash.Length; i++)
			{
				string oneHex =  System.Convert.ToString(hash[i], 16);
				if(oneHex.Length == 1) oneHex = "0" + oneHex;
				hashResult += oneHex;
			}
			
			// LoggingIn blocks a second Login until OnSmartFoxLogin or OnSmartFoxLoginError moves
			// the state back.
			mConnectionState = State.LoggingIn;
			mSmartFox.Send(new LoginRequest(sLogin, hashResult, sZone, paramsObj));
			
		}
		
		/// <summary>
		/// Lets callers bundle an extension command with its payload for SendCustomRequest.
		/// </summary>
		public interface IRequest
		{
			string Command { get; }
			ISFSObject Parameters { get; }
		}
		
		public void SendCustomRequest(IRequest request)
		{
			SendCustomRequest(request.Command, request.Parameters);
		}
		
		/// <summary>
		/// Sends an extension request without checking the connection state; the reply is routed by
		/// its command name in OnSmartFoxExtensionResponse.
		/// </summary>
		public void SendCustomRequest(string sCmd, ISFSObject sfsObject)
		{
			DebugLog.DebugLog.Debug("Sending request " + sCmd);
			mSmartFox.Send (new ExtensionRequest(sCmd, sfsObject));
		}
		
        public void SendSmartfoxRequest(Sfs2X.Requests.IRequest request)
        {
			mSmartFox.Send(request);
		}

		/// <summary>
		/// Wraps the caller's parameters under "params" together with the external port from
		/// Network.player. The server's "register" reply raises RegisterServerSucceeded or
		/// RegisterServerFailed, depending on its "success" bool.
		/// </summary>
		public void RegisterAsGameServer(ISFSObject parameters)
		{
			DebugLog.DebugLog.Info("Trying to register as a game server");
			SFSObject request = new SFSObject();
			request.PutSFSObject("params", parameters);
            request.PutInt("port", Network.player.externalPort);
			SendCustomRequest(cRegisterServerString, request);
		}
		
		/// <summary>
		/// Adding a handler to an existing command combines the delegates, so every registered
		/// handler runs, in order of registration, for one response.
		/// </summary>
		public void AddCustomResponseHandler(string sCmd, CustomResponseHandler handler)
		{			
			if(customResponseHandlers.ContainsKey(sCmd))
			{
				customResponseHandlers[sCmd] += handler;
			}
			else
			{
				customResponseHandlers.Add(sCmd, handler);
			}
		}
		
		/// <summary>
		/// Removing the last handler leaves a null delegate, which is why the null check comes
		/// before GetInvocationList. The key is then deleted, so dispatch falls through to the
		/// multi handlers.
		/// </summary>
		public void RemoveCustomResponseHandler(string sCmd, CustomResponseHandler handler)
		{
			if(customResponseHandlers.ContainsKey(sCmd))
			{
				customResponseHandlers[sCmd] -= handler;
				
				if(customResponseHandlers[sCmd] == null || customResponseHandlers[sCmd].GetInvocationList().Length == 0)
				{
					customResponseHandlers.Remove(sCmd);
				}
			}
		}
		
		// Add a custom response handler with a wildcard command name (ie. ends in ".")
		// This will make the handler be called for any extension responses whose name
		// starts with the given prefix.
		public void AddCustomResponseMultiHandler(string prefix, CustomResponseHandler handler)
		{			
			if(customResponseMultiHandlers.ContainsKey(prefix + "."))
			{
				customResponseMultiHandlers[prefix + "."] += handler;
			}
			else
			{
				customResponseMultiHandlers.Add(prefix + ".", handler);
			}
		}
		
		/// <summary>
		/// Mirrors RemoveCustomResponseHandler, using the same prefix-plus-"." key that
		/// AddCustomResponseMultiHandler built.
		/// </summary>
		public void RemoveCustomResponseMultiHandler(string prefix, CustomResponseHandler handler)
		{
			if(customResponseMultiHandlers.ContainsKey(prefix + "."))
			{
				customResponseMultiHandlers[prefix + "."] -= handler;
				
				if(customResponseMultiHandlers[prefix + "."] == null || customResponseMultiHandlers[prefix + "."].GetInvocationList().Length == 0)
				{
					customResponseMultiHandlers.Remove(prefix + ".");
				}
			}
		}
		
		/// <summary>
		/// Does nothing for an empty channel or one whose first character is neither prefix. For
		/// "%bob", an existing channel refreshes its user from the user manager and sends with id
		/// -1 when bob is no longer known. A new channel is created only for a known user; it
		/// becomes active and raises ChatJoinRoom before the message is sent.
		/// </summary>
		public void SendChatMessage(string channel, string message)
		{
			if(channel == "") return;
			
			if(channel[0] == cUserChatPrefix)
			{
				string name = channel.Substring(1);
				int user;
				
				if(JoinedChannels.ContainsKey(channel))
				{
					JoinedChannels[channel].user = mSmartFox.UserManager.GetUserByName(name);
					
					if(JoinedChannels[channel].user != null)
						user = JoinedChannels[channel].user.Id;
					else
						user = -1;
				}
				else if(mSmartFox.UserManager.ContainsUserName(name))
				{
					JoinedChannels.Add(channel, new ChatChannel(mSmartFox.UserManager.GetUserByName(name)));
					
					user = JoinedChannels[channel].user.Id;
					ActiveChannel = channel;
					
					Hashtable parameters 	= new Hashtable();
					parameters["channel"]	= ActiveChannel;
					parameters["success"]	= true;
					
					if(ChatJoinRoom != null)
						ChatJoinRoom(this, parameters);
				}
				else
				{
					DebugLog.DebugLog.Warn("Unknown user " + name);
					return;
				}
				
				mSmartFox.Send(new PrivateMessageRequest(message, user));
			}
			else if(channel[0] == cRoomChatPrefix)
			{
				// A room channel must already be in JoinedChannels through OnSmartFoxRoomJoin,
				// because the dictionary indexer throws for an unknown key.
				mSmartFox.Send(new PublicMessageRequest(message, null, JoinedChannels[channel].room));
			}
		}
		/// <summary>
		/// Only spaces are trimmed. Input starting with "/" is never sent: "/kick bob" becomes argv
		/// {"kick","bob"} and is handed to ChatCommand together with ActiveChannel. Anything else
		/// goes to ActiveChannel.
		/// </summary>
		public void SendChatMessage(string message)
		{
			message = message.Trim(" ".ToCharArray());
			
			if(message.StartsWith(cChatCommandPrefix.ToString()))
			{			
				// Split() with no arguments splits on any whitespace and keeps empty entries, so
				// two spaces in a row give an empty argument.
				string[] argv = message.Substring(1).Split();
				
				Hashtable parameters	= new Hashtable();
				parameters["channel"]	= ActiveChannel;
				parameters["argv"]		= argv;
				
				if(ChatCommand != null)
					ChatCommand(this, parameters);
			}
			else
				SendChatMessage(ActiveChannel, message);
		}
		
		/// <summary>
		/// Empty names and channels that are not in the map are ignored.
		/// </summary>
		public void LeaveChannel(string name)
		{
			if(name == "") return;
			if(!JoinedChannels.ContainsKey(name)) return;
			
			// Room channels are only asked to leave here; the entry is removed when the server's
			// USER_EXIT_ROOM for this user reaches OnSmartFoxRoomExit.
			if(name[0] == cRoomChatPrefix)
			{
				mSmartFox.Send(new LeaveRoomRequest(JoinedChannels[name].room));
			}
			else
			{
				// If the client user sent/received a message, a JoinedChannel exists.
				// Once you leave/quit the channel, no more messages should come through
				if(mJoinedChannels.ContainsKey(name) && mJoinedChannels.Count > 1)
				{
					mJoinedChannels.Remove(name);
					
					Hashtable parameters 	= new Hashtable();
					parameters["channel"]	= name;
					parameters["name"]		= MyUserName;
					
					if(name == ActiveChannel)
						ActiveChannel = DefaultChannel;
						
					if(ChatUserLeave != null)
						ChatUserLeave(this, parameters);
				}
			}
		}

		#region Smartfox event handling
		
		/// <summary>
		/// Handles both real and timeout-simulated CONNECTION events; anything arriving outside
		/// Connecting is logged and ignored. Both outcomes cancel the pending ConnectTimeout.
		/// </summary>
		private void OnSmartFoxConnection(BaseEvent evt)
		{
			if(mConnectionState != State.Connecting)
			{
				DumpEvent("OnSmartForxConnection: ", evt);
				DebugLog.DebugLog.Error("Got CONNECTION event while not in Connecting state!");
				return;
			}
			
			bool bSuccess = (bool)evt.Params["success"];
			if(bSuccess)
			{
				if(IsInvoking("ConnectTimeout"))
					CancelInvoke("ConnectTimeout");
				
				DebugLog.DebugLog.Info("Connected to server");
				DumpHashTable(new Hashtable(evt.Params));
				
				mConnectionState = State.Connected;
				
				if(ConnectionSucceeded != null)
					ConnectionSucceeded(this);
			}
			else
			{
				if(IsInvoking("ConnectTimeout"))
					CancelInvoke("ConnectTimeout");
				
				DebugLog.DebugLog.Warn("Connection to server failed");
				DumpHashTable(new Hashtable(evt.Params));
				
				mConnectionState = State.Disconnected;
				
				if(ConnectionFailed != null)
					ConnectionFailed(this);
			}
		}
		
		/// <summary>
		/// Resets all chat state, including ActiveChannel and DefaultChannel, so the first room
		/// joined after reconnecting becomes both again.
		/// </summary>
		private void OnSmartFoxConnectionLost(BaseEvent evt)
		{
			DebugLog.DebugLog.Warn("Lost connection to lobby server");
			DumpHashTable(new Hashtable(evt.Params));
			
			JoinedChannels.Clear();
			ActiveChannel = "";
			DefaultChannel = "";
			
			mConnectionState = State.Disconnected;
			if(Disconnected != null)
				Disconnected(this);
		}
		
		/// <summary>
		/// Stores the login payload, the own User and cwuid before raising LoggedIn, so listeners
		/// can already read LoginData, MyUserName and MyCWUID.
		/// </summary>
		private void OnSmartFoxLogin(BaseEvent evt)
		{
			DebugLog.DebugLog.Info("Login successful");
			DumpHashTable(new Hashtable(evt.Params));

			ISFSObject data = (ISFSObject)evt.Params["data"];
			
			loginData = data;
			
			mMyself = (User)evt.Params["user"];
			
			mMyCWUID = data.GetInt("cwuid");
            DebugLog.DebugLog.Debug("My CWUID is: " + mMyCWUID);

			if(data.ContainsKey("bt"))
			{
                // "bt" is read as milliseconds since 1970-01-01: 1500 becomes 1.5 seconds after
                // the epoch, which is then shown in local time. The value is only logged.
                System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0);
                System.DateTime buildTime = epoch.AddSeconds(data.GetLong("bt") * 0.001).ToLocalTime();
				DebugLog.DebugLog.Info("Server sent build time: " + buildTime.ToString());
			}
			else
			{
				DebugLog.DebugLog.Info("Server did not send build time information");
			}
			mConnectionState = State.LoggedIn;
			if(LoggedIn != null)
				LoggedIn(this);
			
			// Starts the heartbeat only while no latency has been measured yet; after the first
			// pong the repeating invoke keeps it going.
			if(lastHeartBeatLatency == 0)
			{
				Heartbeat();
			}
		}
		
		/// <summary>
		/// Clears the channels but keeps ActiveChannel and DefaultChannel; the state returns to
		/// Connected so Login can be called again.
		/// </summary>
		private void OnSmartFoxLogout(BaseEvent evt)
		{
			DebugLog.DebugLog.Info("Logout successful");
			DumpHashTable(new Hashtable(evt.Params));
			
			JoinedChannels.Clear();
			mConnectionState = State.Connected;
			if(LoggedOut != null)
				LoggedOut(this);
		}
		
		private void OnSmartFoxLoginError(BaseEvent evt)
		{
			DebugLog.DebugLog.Warn("Login unsuccessful!");
			DumpHashTable(new Hashtable(evt.Params));
			
			// Returns to Connected so the caller can retry Login; LoginFailed receives a copy of
			// the event parameters.
			mConnectionState = State.Connected;
			if(LoginFailed != null)
				LoginFailed(this, new Hashtable(evt.Params));
		}
		/// <summary>
		/// Unlike OnSmartFoxConnectionLost, this raises no Disconnected event, and ActiveChannel
		/// and DefaultChannel keep their values.
		/// </summary>
		private void OnSmartFoxSocketError(BaseEvent evt)
		{
			DebugLog.DebugLog.Error("Socket error!");
			DumpHashTable(new Hashtable(evt.Params));
			
			mConnectionState = State.Disconnected;
			mSmartFox.Disconnect();
			
			// Clear joined channels list... being disconnected would otherwise leave
			// the public chat and it's channel in this state, when the connection
			// might be re-established with a different room...
			JoinedChannels.Clear();
		}
		
		/// <summary>
		/// Expects the message text under "message".
		/// </summary>
		private void OnSmartFoxDebug(BaseEvent evt)
		{
			string log = (string)evt.Params["message"];
			DebugLog.DebugLog.Debug("SmartFox Debug Message: " + log);
		}
		
		/// <summary>
		/// Handles "register" and "pong" here. Other commands go to an exact handler, or else to
		/// the first multi handler whose prefix matches, or else to HandleCustomResponse; a false
		/// return from that is logged as unhandled.
		/// </summary>
		private void OnSmartFoxExtensionResponse(BaseEvent evt)
		{
			string cmd = (string)evt.Params["cmd"];
			SFSObject param = (SFSObject)evt.Params["params"];
			
			// This case-insensitive check only keeps pong replies out of the debug log; the
			// heartbeat branch below compares exactly.
			if(cmd.ToLower().Equals("pong") == false)
			{
				DebugLog.DebugLog.Debug("Extension response: " + cmd);
				DumpHashTable(new Hashtable(evt.Params));
			}
			
			if(cmd == cRegisterServerString)
			{
				bool bSuccess = param.GetBool("success");
				if(bSuccess)
				{
					DebugLog.DebugLog.Info("Successfully registered as game server");
					if(RegisterServerSucceeded != null)
						RegisterServerSucceeded(this);
				}
				else
				{
					DebugLog.DebugLog.Warn("Could not register as game server");
					if(RegisterServerFailed != null)
						RegisterServerFailed(this);
				}
			}
			else if(cmd == cHeartbeatResponseString)
			{
				if(Application.isEditor)
					DebugLog.DebugLog.Verbose("Pong!");
				
				bWaitingForHeartBeat = false;

				// Converts ticks to milliseconds and rounds: 452,000 ticks are 45.2 ms and give
				// 45.
				lastHeartBeatLatency =
					Mathf.RoundToInt((float)TimeSpan
						.FromTicks(DateTime.UtcNow.Ticks - lastHeartBeatRequestTicks)
						.TotalMilliseconds);

				// Only the first pong starts the 10 s repeat; later pongs find it already
				// scheduled.
				if(!IsInvoking("Heartbeat"))
				{
					InvokeRepeating("Heartbeat", 10.0f, 10.0f);
				}
			}
			else
			{
				Hashtable parameters	= new Hashtable(evt.Params);

				if(customResponseHandlers.ContainsKey(cmd) && customResponseHandlers[cmd] != null)
				{
					customResponseHandlers[cmd](this, cmd, parameters);
				}
				else
				{
                    // invoke the first multihandler whose prefix matches
                    foreach(string prefix in customResponseMultiHandlers.Keys)
                    {
                        // Dictionary enumeration order decides which prefix wins when several
                        // match, for example "a." and "a.b." both matching "a.b.c"; only one multi
                        // handler runs.
                        if(cmd.StartsWith(prefix))
                        {
                            customResponseMultiHandlers[prefix](this, cmd, parameters);
                            return;
                        }
                    }

					if(!HandleCustomResponse(cmd, parameters))
					{
						DebugLog.DebugLog.Warn("Unhandled extension response: " + cmd);
					}
				}
			}
		}
		
		private void OnSmartFoxPingPong(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Verbose("Pingpong");
		}
		
		/// <summary>
		/// Adds the joined room as "#name"; the first room joined becomes both ActiveChannel and
		/// DefaultChannel. Dictionary.Add throws if the same room is already recorded.
		/// </summary>
		private void OnSmartFoxRoomJoin(BaseEvent evt)
		{
			Room room = (Room)evt.Params["room"];
			if(room.Name == sIgnoreChannel) return;
			
			DumpHashTable(new Hashtable(evt.Params));
			
			string channel = cRoomChatPrefix + room.Name;
			if(ActiveChannel == "") ActiveChannel = channel;
			
			mJoinedChannels.Add(channel, new ChatChannel(room));
			
			DebugLog.DebugLog.Info("*** Successfully joined " + channel);
			
			Hashtable parameters	= new Hashtable();
			parameters["channel"]	= channel;
			parameters["success"]	= true;

			if(DefaultChannel == "")
				DefaultChannel = channel;
			
			DebugLog.DebugLog.Debug("DefaultRoom: " + DefaultChannel);
			
			if(ChatJoinRoom != null)
				ChatJoinRoom(this, parameters);
		}
		
		/// <summary>
		/// Reports failure through the same ChatJoinRoom event as success, with a null channel plus
		/// the server's error message and code.
		/// </summary>
		private void OnSmartFoxRoomJoinError(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			
			string errorMessage	= (string)evt.Params["errorMessage"];
			// Unboxing requires the stored value to be exactly a short.
			short errorCode		= (short)evt.Params["errorCode"];
			
			DebugLog.DebugLog.Warn("*** Could not join");
			
			Hashtable parameters 		= new Hashtable();
			parameters["channel"]		= null;
			parameters["success"]		= false;
			parameters["errorMessage"]	= errorMessage;
			parameters["errorCode"]		= errorCode;
			
			if(ChatJoinRoom != null)
				ChatJoinRoom(this, parameters);
		}
		
		/// <summary>
		/// Raised for any user entering a room this client is in, except the sIgnoreChannel room.
		/// </summary>
		private void OnSmartFoxRoomEnter(BaseEvent evt)
		{
			User user = (User)evt.Params["user"];
			Room room = (Room)evt.Params["room"];
			if(room.Name == sIgnoreChannel) return;

			DebugLog.DebugLog.Debug("*** " + user.Name + " has entered #" + room.Name);

			Hashtable parameters 	= new Hashtable();
			parameters["channel"]	= cRoomChatPrefix + room.Name;
			parameters["name"]		= user.Name;

			if(ChatUserJoin != null)
				ChatUserJoin(this, parameters);
		}
		
		private void OnSmartFoxRoomExit(BaseEvent evt)
		{
			User user = (User)evt.Params["user"];
			Room room = (Room)evt.Params["room"];
			if(room.Name == sIgnoreChannel) return;

			DebugLog.DebugLog.Debug("*** " + user.Name + " has left #" + room.Name);
			
			string channel	= cRoomChatPrefix + room.Name;
			
			Hashtable parameters 	= new Hashtable();
			parameters["channel"]	= channel;
			parameters["name"]		= user.Name;
			
			DebugLog.DebugLog.Debug("id: " + user.Id+" cwuid: "+MyCWUID);
			DebugLog.DebugLog.Debug("DefaultRoom: " + DefaultChannel);

			// If the user exiting the room has the id of the player, remove the channel
			if(user == mMyself)
			{
				// user == mMyself is a reference comparison with the User stored at login, so only
				// this client's own exit removes the channel, while ChatUserLeave fires for every
				// user.
				if(mJoinedChannels.ContainsKey(channel))
				{
					mJoinedChannels.Remove(channel);
					
					if(channel == ActiveChannel)
						ActiveChannel = DefaultChannel;
				}
			}

			if(ChatUserLeave != null)
				ChatUserLeave(this, parameters);
		}
		
		/// <summary>
		/// Appends to the room's history before ChatMessage is raised; the room must be in
		/// JoinedChannels, or the indexer throws.
		/// </summary>
		private void OnSmartFoxRoomMessage(BaseEvent evt)
		{
			User user = (User)evt.Params["sender"];
			Room room = (Room)evt.Params["room"];
			string msg = (string)evt.Params["message"];
			if(room.Name == sIgnoreChannel) return;

			string channel = cRoomChatPrefix + room.Name;
			DebugLog.DebugLog.Debug(channel + " <" + user.Name + "> " + msg);
			
			Hashtable parameters 	= new Hashtable();
			parameters["channel"]	= channel;
			parameters["name"]		= user.Name;
			parameters["message"]	= msg;
			
			JoinedChannels[channel].AddMessage(user.Name, msg);

			if(ChatMessage != null)
				ChatMessage(this, parameters);
		}
		
		/// <summary>
		/// Files incoming private text under "%sender", but an echo of our own message (IsItMe) is
		/// filed under ActiveChannel. A first message from someone creates the channel and raises
		/// ChatJoinRoom before ChatMessage.
		/// </summary>
		private void OnSmartFoxPrivateMessage(BaseEvent evt)
		{
			User user = (User)evt.Params["sender"];
			string msg = (string)evt.Params["message"];
			
			DebugLog.DebugLog.Debug("<" + user.Name + "> " + msg);
			
			string channel = cUserChatPrefix + user.Name;
			if(user.IsItMe)	channel = ActiveChannel;
			
			if(!JoinedChannels.ContainsKey(channel))
			{
				JoinedChannels.Add(channel, new ChatChannel(user));
				
				Hashtable parameters 	= new Hashtable();
				parameters["channel"]	= channel;
				parameters["success"]	= true;
				
				if(ChatJoinRoom != null)
					ChatJoinRoom(this, parameters);
			}
			
			Hashtable msgparams 	= new Hashtable();
			msgparams["channel"]	= channel;
			msgparams["name"]		= user.Name;
			msgparams["message"]	= msg;
			
			JoinedChannels[channel].AddMessage(user.Name, msg);
			
			if(ChatMessage != null)
				ChatMessage(this, msgparams);
		}
		
		/// <summary>
		/// Handles admin and moderator messages alike and places them in the active channel. The
		/// stored history gets a null name and the text passed through Lv.Get, while the event
		/// carries the raw text.
		/// </summary>
		private void OnSmartFoxAdminMessage(BaseEvent evt)
		{
			User          user = (User)evt.Params["sender"];
			string        msg  = (string)evt.Params["message"];
			
			DebugLog.DebugLog.Debug("<" + user.Name + "> " + msg);
			
			Hashtable parameters 	= new Hashtable();
			parameters["channel"]	= ActiveChannel;
			parameters["name"]		= user.Name;
			parameters["message"]	= msg;
			
			if(JoinedChannels.ContainsKey(ActiveChannel))
				JoinedChannels[ActiveChannel].AddMessage(null, Lv.Get(msg, null).ToString());

			if(ChatMessage != null)
				ChatMessage(this, parameters);
		}
		

        // Handlers for Buddy stuff
		private void OnSmartFoxBuddyListInit(BaseEvent evt)
		{
			// Every buddy handler only logs and raises BuddyListUpdate. The event carries no data,
			// so listeners read BuddyList themselves.
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Debug("BuddyListInit");
            if (BuddyListUpdate != null)
                BuddyListUpdate(this);
		}
		
		private void OnSmartFoxBuddyError(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Warn("BuddyError");

            if (BuddyListUpdate != null)
                BuddyListUpdate(this);
		}
		
		private void OnSmartFoxBuddyOnline(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Debug("BuddyOnline");

            if (BuddyListUpdate != null)
                BuddyListUpdate(this);
		}
		
		private void OnSmartFoxBuddyAdd(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Debug("BuddyAdd");

            if (BuddyListUpdate != null)
                BuddyListUpdate(this);
		}
		
		private void OnSmartFoxBuddyRemove(BaseEvent evt)
		{
			DumpHashTable(new Hashtable(evt.Params));
			DebugLog.DebugLog.Debug("BuddyRemove");
			
            if (BuddyListUpdate != null)
                BuddyListUpdate(this);
		}
		
		
		/// <summary>
		/// This is the last stage of extension dispatch for subclasses: return true when sCmd was
		/// handled. The base version handles nothing, so unmatched commands get a warning.
		/// </summary>
		protected virtual bool HandleCustomResponse(string sCmd, Hashtable parameters)
		{
			return false;
		}
		
		/// <summary>
		/// Both dump helpers return at once outside debug builds, so no dump string is built in
		/// release.
		/// </summary>
		protected void DumpHashTable(Hashtable table)
		{
			if(!Debug.isDebugBuild) return;
			DebugLog.DebugLog.Verbose(HashtableToString(table, ""));
		}
		
		protected void DumpEvent(string text, BaseEvent evt)
		{
			if(!Debug.isDebugBuild) return;
			DebugLog.DebugLog.Verbose(text + evt.ToString() + HashtableToString(new Hashtable(evt.Params), " "));
		}
		
		/// <summary>
		/// Writes one line per entry as "key =&gt; value". Nested Hashtables recurse with four more
		/// spaces of indent, SFS objects use GetDump, and null prints "(null)".
		/// </summary>
		private string HashtableToString(Hashtable table, string indent)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			foreach(DictionaryEntry entry in table)
			{
				sb.Append(indent);
				sb.Append(entry.Key.ToString());
				sb.Append(" => ");
			
				if(entry.Value is Hashtable)
				{
					sb.Append(HashtableToString(entry.Value as Hashtable, "    " + indent));
				}
				else if(entry.Value is ISFSObject)
				{
					try
					{
						sb.Append( (entry.Value as ISFSObject).GetDump() );
					}
					catch(Exception ex)
					{
						// A failing GetDump is logged, and that entry is left with an empty value,
						// so one bad object does not stop the rest of the dump.
						DebugLog.DebugLog.Error("Could not dump SFSObject ", ex);
					}
				}
				else
				{
					if(entry.Value == null)
					{
						sb.Append("(null)");
					}
					else
					{
						sb.Append(entry.Value.ToString());
					}
				}
				sb.Append("\n");
			}
			
			return sb.ToString();
		}
		
		#endregion
	}
}
