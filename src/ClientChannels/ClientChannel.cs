/*
 * A channel keeps the latest value, text and availability it received and passes each change on to
 * the objects in its Observers list. The collection holds channels, finds one by ID and empties
 * itself on Dispose.
 */
using System;
using System.Collections;

namespace Torrimex.Navsuite.ClientChannels
{
    public class ClientChannel : IClientChannel, IChannelObserver
    {
        public ClientChannel(string channelID, string measurementType)
        {
            ChannelID = channelID;
            MeasurementType = measurementType;
        }

        public string ChannelID { get; }
        public string MeasurementType { get; }
        public Guid ID { get; set; }
        public ArrayList Observers { get; set; }
        public object CurrentValue { get; private set; }
        public string TextValue { get; private set; }
        public bool IsAvailable { get; private set; }

        /// <summary>
        /// Stores the values, then forwards them with the received channelID to every observer in
        /// list order. The constructor leaves Observers null, so it must be assigned before the
        /// first change or the loop throws.
        /// </summary>
        public void OnChannelChanged(string channelID, object currentValue, string textValue, bool isAvailable)
        {
            CurrentValue = currentValue;
            TextValue = textValue;
            IsAvailable = isAvailable;
            foreach (IChannelObserver observer in Observers)
            {
                observer.OnChannelChanged(channelID, currentValue, textValue, isAvailable);
            }
        }

        /// <summary>
        /// Sends the stored values to all observers again, so a stored "12.5 kn" reaches them a
        /// second time.
        /// </summary>
        public void OnUnitFormattingChanged()
        {
            OnChannelChanged(ChannelID, CurrentValue, TextValue, IsAvailable);
        }
    }

    public class ClientChannelCollection : ArrayList, IClientChannels, IDisposable
    {
        public ClientChannel GetChannel(string channelID)
        {
            // Each entry is cast to ClientChannel; the first equal ID wins, and no match gives
            // null.
            foreach (ClientChannel channel in this)
            {
                if (channel.ChannelID == channelID)
                {
                    return channel;
                }
            }
            return null;
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
