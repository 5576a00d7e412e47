/*
 * Publishes events by reflection to plain subscriber objects. Publish looks at each instance
 * method, public or not, of each subscriber and calls those marked with EventHandlerAttribute
 * whose event type equals the runtime type of the published arguments. Each parameter of such a
 * method is filled from the argument property of the same name, ignoring case, so a parameter
 * named channelID receives ChannelChangedEventArgs.ChannelID.
 */
using System;
using System.Collections;
using System.Reflection;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    public class EventHandlerAttribute : Attribute
    {
        public EventHandlerAttribute(Type eventType)
        {
            EventType = eventType;
        }

        public Type EventType { get; }
    }
}

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class ChannelChangedEventArgs : EventArgs
    {
        public ChannelChangedEventArgs(string channelID, object currentValue, string textValue, bool isAvailable)
        {
            ChannelID = channelID;
            CurrentValue = currentValue;
            TextValue = textValue;
            IsAvailable = isAvailable;
        }

        public string ChannelID { get; }
        public object CurrentValue { get; }
        public string TextValue { get; }
        public bool IsAvailable { get; }
    }
}

namespace Torrimex.Navsuite.EventMediator
{
    public static class EventMediatorFacade
    {
        private static ArrayList _Subscribers = ArrayList.Synchronized(new ArrayList());

        public static void Subscribe(object subscriber)
        {
            // Duplicates are skipped, so one object is called at most once per handler per
            // publish.
            if (!_Subscribers.Contains(subscriber))
            {
                _Subscribers.Add(subscriber);
            }
        }

        public static void Unsubscribe(object subscriber)
        {
            _Subscribers.Remove(subscriber);
        }

        public static void Publish(EventArgs e)
        {
            Type eventType = e.GetType();
            // A snapshot is iterated, so handlers may subscribe or unsubscribe during a publish
            // without breaking the loop.
            foreach (object subscriber in _Subscribers.ToArray())
            {
                foreach (MethodInfo method in subscriber.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    EventHandlerAttribute handler = method.GetCustomAttribute<EventHandlerAttribute>();
                    // The type must match exactly; a subclass of the handled event type is not
                    // delivered.
                    if (handler != null && handler.EventType == eventType)
                    {
                        // Every parameter needs a same-named property; otherwise GetProperty gives
                        // null and GetValue throws.
                        object[] args = Array.ConvertAll(method.GetParameters(), parameter => eventType.GetProperty(parameter.Name,
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase).GetValue(e));
                        // An exception thrown by a handler reaches the caller wrapped in
                        // TargetInvocationException, and the remaining subscribers are not called.
                        method.Invoke(subscriber, args);
                    }
                }
            }
        }
    }
}
