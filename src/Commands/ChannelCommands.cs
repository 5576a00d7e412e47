/*
 * Command objects sent to the model server: a request for the channel collection, and requests to
 * attach or detach an observer Guid on a named channel.
 */
using System;

namespace Torrimex.Navsuite.Core.Commands
{
    public interface ICommand
    {
    }
}

namespace Torrimex.Navsuite.CommandQueue
{
    public class GetChannelsCollectionCmd : Core.Commands.ICommand
    {
    }

    public abstract class ChannelObserverCmd : Core.Commands.ICommand
    {
        protected ChannelObserverCmd(string channelID, Guid observerID)
        {
            ChannelID = channelID;
            ObserverID = observerID;
        }

        public string ChannelID { get; }
        public Guid ObserverID { get; }
    }

    /// <summary>
    /// Attach and detach carry the same data, so the receiver tells them apart only by their type.
    /// </summary>
    public class AttachChannelObserverCmd : ChannelObserverCmd
    {
        public AttachChannelObserverCmd(string channelID, Guid observerID)
            : base(channelID, observerID)
        {
        }
    }

    public class DetachChannelObserverCmd : ChannelObserverCmd
    {
        public DetachChannelObserverCmd(string channelID, Guid observerID)
            : base(channelID, observerID)
        {
        }
    }
}
