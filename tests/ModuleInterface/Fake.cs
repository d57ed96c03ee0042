using System;
using System.Collections.Generic;
using System.Reflection;

namespace LORVOLIA.Tests.ModuleInterface
{
    // Test double for an interface of the game: answers the members it is told (by method name, e.g.
    // "get_IsStartFinish"), default values otherwise, and keeps the handlers added to its events.
    public class Fake<T> : DispatchProxy where T : class
    {
        public readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        public readonly Dictionary<string, Delegate> Events = new Dictionary<string, Delegate>();

        public static T Create(out Fake<T> fake)
        {
            T proxy = DispatchProxy.Create<T, Fake<T>>();
            fake = (Fake<T>)(object)proxy;
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            string name = method.Name;
            Delegate old;
            if (name.StartsWith("add_") || name.StartsWith("remove_"))
            {
                string evt = name.Substring(name.IndexOf('_') + 1);
                Events.TryGetValue(evt, out old);
                Events[evt] = name.StartsWith("add_") ? Delegate.Combine(old, (Delegate)args[0]) : Delegate.Remove(old, (Delegate)args[0]);
                return null;
            }
            object answer;
            if (Answers.TryGetValue(name, out answer)) return answer;
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
