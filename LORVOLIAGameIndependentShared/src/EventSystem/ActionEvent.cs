/*
 * Pairs an integer handler type with a multicast ActionEventHandler delegate, exposed as an event
 * whose add skips handlers already subscribed and as a property that reads or replaces the whole
 * chain.
 */
using System;

namespace LORVOLIA.GameIndependent.Shared.EventSystem
{
	public class ActionEvent
	{
		private int handlerType;

		private ActionEventHandler eventHandler;

		public int HandlerType
		{
			get
			{
				return this.handlerType;
			}
		}

		public event ActionEventHandler EventHandler
		{
			add
			{
				// Delegate equality means the same method on the same target is subscribed at most
				// once through this accessor.
				if (this.eventHandler != null)
				{
					Delegate[] handlers = this.eventHandler.GetInvocationList();
					if (handlers != null)
					{
						for (int i = 0; i < handlers.Length; i++)
						{
							ActionEventHandler actionEventHandler = (ActionEventHandler)handlers[i];
							if (actionEventHandler == value)
							{
								return;
							}
						}
					}
				}
				this.eventHandler = (ActionEventHandler)Delegate.Combine(this.eventHandler, value);
			}
			remove
			{
				if (this.eventHandler != null)
				{
					Delegate[] handlers = this.eventHandler.GetInvocationList();
					if (handlers != null)
					{
						for (int i = 0; i < handlers.Length; i++)
						{
							ActionEventHandler actionEventHandler = (ActionEventHandler)handlers[i];
							if (actionEventHandler == value)
							{
								// Each match in the invocation list snapshot triggers its own
								// Delegate.Remove, so duplicates let in by the setter or
								// constructor all go.
								this.eventHandler = (ActionEventHandler)Delegate.Remove(this.eventHandler, value);
							}
						}
					}
				}
			}
		}

		public ActionEventHandler EventDelegate
		{
			get
			{
				return this.eventHandler;
			}
			set
			{
				this.eventHandler = value;
			}
		}
		public ActionEvent()
		{
		}
		~ActionEvent()
		{
		}
		public ActionEvent(int type, ActionEventHandler eventHandler)
		{
			this.handlerType = type;
			this.eventHandler = eventHandler;
		}
	}
}
