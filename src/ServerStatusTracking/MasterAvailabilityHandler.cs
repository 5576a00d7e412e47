/*
 * A singleton that reports master loss by raising MasterUnavailable synchronously; with no
 * subscribers, OnMasterUnavailable does nothing.
 */
using System;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    public class MasterAvailabilityHandler
    {
        public static MasterAvailabilityHandler Instance { get; } = new MasterAvailabilityHandler();

        public event EventHandler<EventArgs> MasterUnavailable;

        public void OnMasterUnavailable()
        {
            MasterUnavailable?.Invoke(this, EventArgs.Empty);
        }
    }
}
