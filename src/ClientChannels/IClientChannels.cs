/*
 * Contracts for an enumerable channel collection with lookup by ID, a channel exposing its
 * observer list, and an observer, identified by channel and Guid, that receives change
 * notifications.
 */
using System;
using System.Collections;

namespace Torrimex.Navsuite.ClientChannels
{
    public interface IClientChannels : IEnumerable
    {
        ClientChannel GetChannel(string channelID);
    }

    public interface IClientChannel
    {
        string ChannelID { get; }
        ArrayList Observers { get; }
    }

    public interface IChannelObserver
    {
        string ChannelID { get; }
        Guid ID { get; }
        void OnChannelChanged(string channelID, object currentValue, string textValue, bool isAvailable);
    }
}
