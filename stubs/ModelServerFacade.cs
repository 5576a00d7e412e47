// Stand-in for the model server, which is not in this project: it keeps channels and observers in memory.
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;

namespace Torrimex.Navsuite.ModelServer
{
    public static class ModelServerFacade
    {
        private static Dictionary<string, string> _MeasurementTypes = new Dictionary<string, string>();
        private static Dictionary<string, HashSet<Guid>> _Observers = new Dictionary<string, HashSet<Guid>>();

        public static void AddChannel(string channelID, string measurementType)
        {
            _MeasurementTypes[channelID] = measurementType;
            _Observers[channelID] = new HashSet<Guid>();
        }

        public static void SetChannelValue(string channelID, object currentValue, string textValue)
        {
            if (_Observers[channelID].Count > 0)
            {
                EventMediatorFacade.Publish(new ChannelChangedEventArgs(channelID, currentValue, textValue, true));
            }
        }

        public static object TryExecuteCommand(ICommand command, out Exception exception)
        {
            return TryExecuteCommand(command, TimeSpan.Zero, false, out exception);
        }

        public static object TryExecuteCommand(ICommand command, TimeSpan timeout, bool throwOnTimeout, out Exception exception)
        {
            exception = null;
            if (command is GetChannelsCollectionCmd)
            {
                ClientChannelCollection channels = new ClientChannelCollection();
                foreach (KeyValuePair<string, string> channel in _MeasurementTypes)
                {
                    channels.Add(new ClientChannel(channel.Key, channel.Value));
                }
                return channels;
            }
            ChannelObserverCmd observerCmd = (ChannelObserverCmd)command;
            HashSet<Guid> observers;
            if (!_Observers.TryGetValue(observerCmd.ChannelID, out observers))
            {
                return false;
            }
            return command is AttachChannelObserverCmd ? observers.Add(observerCmd.ObserverID) : observers.Remove(observerCmd.ObserverID);
        }
    }
}
