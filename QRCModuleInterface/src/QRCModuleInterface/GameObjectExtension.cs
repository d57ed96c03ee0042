using UnityEngine;
using System.Runtime.CompilerServices;

namespace QRCModuleInterface
{
	public static class GameObjectExtension
	{
		/// <summary>
		/// Returns the first attached component that is a T, so T may be an interface; gives
		/// default(T), null for reference types, when none matches.
		/// </summary>
		public static T GetComponentFromInterface<T>(this GameObject go)
		{
			Component[] anArray = go.GetComponents<Component>();
			
			for (int i = 0; i < anArray.Length; i++)
			{
				object o = anArray[i];
				if (o is T)
				{
					return (T)o;
				}
			}
			
			return default(T);
		}
		
		/// <summary>
		/// Adds a component and returns it, if the object does not already have a component attached to.
		/// Otherwise returns an existing one.
		/// </summary>
		public static T AddComponentIfNotAttached<T>(this GameObject go) where T : Component
		{
			var component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }

		    return component;
		}
	}
}
