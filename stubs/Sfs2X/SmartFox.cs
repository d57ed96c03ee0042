// Stand-in for the SmartFox 2X client: the client object. No server is reached: requests are accepted, and
// Connect queues a CONNECTION event saying that no server answered; ProcessEvents hands queued events to the listeners.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Bitswarm;
using Sfs2X.Core;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		private Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		private Queue<BaseEvent> pendingEvents = new Queue<BaseEvent>();
		private SocketEngine socketEngine = new SocketEngine();
		private bool connecting;

		// What Send accepted, in order (read by a host or test; no server reads it).
		public readonly List<IRequest> SentRequests = new List<IRequest>();

		public SmartFox()
		{
			BuddyManager = new BuddyManager();
			RoomManager = new RoomManager();
			UserManager = new UserManager();
		}

		public BuddyManager BuddyManager { get; private set; }
		public RoomManager RoomManager { get; private set; }
		public UserManager UserManager { get; private set; }

		public bool IsConnected { get { return false; } }
		public bool IsConnecting { get { return connecting; } }

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate existing;
			listeners.TryGetValue(eventType, out existing);
			listeners[eventType] = existing + listener;
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}

		public void Connect(string host, int port)
		{
			connecting = true;
			Hashtable args = new Hashtable();
			args["success"] = false;
			args["errorMessage"] = "No server answered at " + host + ":" + port;
			QueueEvent(new BaseEvent(SFSEvent.CONNECTION, args));
		}

		public void Disconnect()
		{
			connecting = false;
		}

		public void Send(IRequest request)
		{
			SentRequests.Add(request);
		}

		// Queues an event for the next ProcessEvents (Connect uses it; a host may answer through it).
		public void QueueEvent(BaseEvent evt)
		{
			pendingEvents.Enqueue(evt);
		}

		public void ProcessEvents()
		{
			BaseEvent[] events = pendingEvents.ToArray();
			pendingEvents.Clear();
			foreach (BaseEvent evt in events)
			{
				if (evt.Type == SFSEvent.CONNECTION)
					connecting = false;
				EventListenerDelegate listener;
				if (listeners.TryGetValue(evt.Type, out listener) && listener != null)
					listener(evt);
			}
		}

		public SocketEngine GetSocketEngine()
		{
			return socketEngine;
		}
	}
}

namespace Sfs2X.Bitswarm
{
	public class SocketEngine
	{
		public void Destroy()
		{
		}
	}
}
