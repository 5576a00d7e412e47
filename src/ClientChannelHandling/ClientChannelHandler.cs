/*
 * Keeps one process-wide handler that loads the client channel collection from the model server,
 * attaches the channels as observers, and forwards channel-change and unit-format events to the
 * matching channels. Initialize must run first: only if the channels load does it hook the
 * master-unavailable event, register with the event mediator, attach the channels and set
 * Initialized. ShutDown undoes these steps in reverse and disposes the collection. When the master
 * becomes unavailable, every channel is pushed an unavailable, no-value update.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.TraceLoggingFilters;
using Torrimex.Toolkit.LanguageTranslation;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Common.UnitConversion;

namespace Torrimex.Navsuite.ClientChannelHandling
{
    #region Class Header

    [Serializable]
    public class ClientChannelHandler
    {
        /// <summary>
        /// Shared trace filter that all logging in this class writes through.
        /// </summary>
        public static Torrimex.Navsuite.Logging.TraceLogFilter TraceLogFilter = TraceLogFilters.ClientChannelHandler;

        #endregion

        #region lazy loader

        /// <summary>
        /// Creates the only instance and brackets its construction with Instantiating and then
        /// Instantiated states in the SingletonRegistry.
        /// </summary>
        [DebuggerStepThrough]
        static ClientChannelHandler()
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            SingletonRegistry.SetInstantiationState(currentMethod.DeclaringType, InstantiationState.Instantiating);
            _Instance = new ClientChannelHandler();
            SingletonRegistry.SetInstantiationState(currentMethod.DeclaringType, InstantiationState.Instantiated);
        }

        /// <summary>
        /// Private, so the static constructor is the only place an instance is made.
        /// </summary>
        private ClientChannelHandler()
        {
        }

        private static ClientChannelHandler _Instance;
        public static ClientChannelHandler Instance
        {
            [DebuggerStepThrough]
            get
            {
                return _Instance;
            }
        }

        #endregion

        #region private member variables and properties

        private IClientChannels _ClientChannels;
        public IClientChannels ClientChannels
        {
            get
            {
                // Only this property takes the lock; the other methods here read and replace
                // _ClientChannels without it.
                lock (this)
                {
                    return _ClientChannels;
                }
            }
        }

        /// <summary>
        /// Sends an AttachChannelObserverCmd for each channel whose Observers list is empty. The
        /// channel itself serves as the IChannelObserver and supplies the channel ID and the
        /// observer ID assigned in PopulateChannels. A failed attach only logs a warning, and the
        /// loop moves on to the next channel.
        /// </summary>
        private void SubscribeToChannels()
        {
            if (_ClientChannels != null)
            {
                foreach (IClientChannel clientChannel in _ClientChannels)
                {
                    if (clientChannel.Observers.Count == 0)
                    {
                        IChannelObserver channelObserver = clientChannel as IChannelObserver;
                        ICommand attachChannelObserver = new AttachChannelObserverCmd(channelObserver.ChannelID, channelObserver.ID);
                        Exception exception;

                        //Attach the channel if has not already been attached	
                        object result = ModelServerFacade.TryExecuteCommand(attachChannelObserver, out exception);
                        // A null result counts as failure, like false; any other result is unboxed
                        // as a bool.
                        if (result == null || !(bool)result)
                        {
                            ClientChannelHandler.TraceLogFilter.WriteLine(TraceLevel.Warning, "Tried to subscribe to channel {0} but failed",
                                clientChannel.ChannelID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribeToChannels with DetachChannelObserverCmd for channels that have no
        /// observers. Each command gets a two-second timeout, so a slow model server cannot stall
        /// shutdown for long on any single channel.
        /// </summary>
        private void UnSubscribeFromChannels()
        {
            if (_ClientChannels != null)
            {
                foreach (IClientChannel clientChannel in _ClientChannels)
                {
                    IChannelObserver channelObserver = clientChannel as IChannelObserver;
                    if (clientChannel.Observers.Count == 0)
                    {
                        ICommand detachChannelObserver = new DetachChannelObserverCmd(channelObserver.ChannelID, channelObserver.ID);
                        Exception exception;

                        // Detach the channel if it has been attached //		
                        object result = ModelServerFacade.TryExecuteCommand(detachChannelObserver, TimeSpan.FromSeconds(2), false, out exception);
                        if (result == null || !(bool)result)
                        {
                            ClientChannelHandler.TraceLogFilter.WriteLine(TraceLevel.Warning, "Tried to Unsubscribe from channel {0} but failed",
                                clientChannel.ChannelID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the registry is marked Disposing and Initialized reads false before the
        /// channels are detached. Detaching has to happen while the collection still exists. Event
        /// sources are dropped before the collection is disposed and nulled, which leaves the
        /// handler ready for another Initialize.
        /// </summary>
        public void ShutDown()
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            SingletonRegistry.SetInstantiationState(currentMethod.DeclaringType, InstantiationState.Disposing);
            _Initialized = false;
            if (_ClientChannels != null)
            {
                UnSubscribeFromChannels();
            }

            // Unsubscribe from the event Mediator //
            EventMediatorFacade.Unsubscribe(this);
            MasterAvailabilityHandler.Instance.MasterUnavailable -= new EventHandler<EventArgs>(Instance_MasterUnavailable);
            if (_ClientChannels != null)
            {
                ((IDisposable)_ClientChannels).Dispose();
                _ClientChannels = null;
            }
        }

        #endregion

        #region OnChannelChanged event handler

        /// <summary>
        /// Looks up the channel by the ID carried in the event and hands it the new value, text and
        /// availability unchanged.
        /// </summary>
        [EventHandlerAttribute(typeof(Torrimex.Navsuite.EventMediatorPublishableEvents.ChannelChangedEventArgs))]
        private void OnChannelChanged(String channelID, Object currentValue, String textValue, Boolean isAvailable)
        {
            ClientChannelHandler.TraceLogFilter.WriteLine(TraceLevel.Verbose,
                "OnChannelChanged event received for channel {0} newValue {1}",
                channelID, currentValue.ToString());
            _ClientChannels.GetChannel(channelID).OnChannelChanged(channelID, currentValue, textValue, isAvailable);
        }

        #endregion OnChannelChanged event handler

        /// <summary>
        /// Only channels whose MeasurementType string equals measurementType are told to reformat;
        /// the others are left as they are.
        /// </summary>
        [EventHandlerAttribute(typeof(LocalUnitFormatChangedEventArgs))]
        private void OnUnitFormatChanged(string measurementType)
        {
            foreach (Torrimex.Navsuite.ClientChannels.ClientChannel clientChannel in _ClientChannels)
            {
                if (clientChannel.MeasurementType == measurementType)
                {
                    clientChannel.OnUnitFormattingChanged();
                }
            }
        }


        /// <summary>
        /// Marks every channel unavailable, using the literal "(null)" as its value and LT.NoValue
        /// as its text.
        /// </summary>
        void  Instance_MasterUnavailable(object sender, EventArgs e)
 	    {
            foreach(ClientChannel Channel in _ClientChannels)
            {
                Channel.OnChannelChanged(Channel.ChannelID, "(null)" , LT.NoValue , false);
            }
 	    }

        private bool _Initialized = false;
        public bool Initialized
        {
            get { return _Initialized; }
        }

        /// <summary>
        /// Returns false if the command reports an exception (its stack trace is logged) or returns
        /// null. In that case _ClientChannels keeps its previous value.
        /// </summary>
        private bool PopulateChannels()
        {
            ICommand getChannelsCollection = new GetChannelsCollectionCmd();
            Exception exception = null;

            Object channels = ModelServerFacade.TryExecuteCommand(getChannelsCollection, out exception);
            if (exception != null)
            {
                ClientChannelHandler.TraceLogFilter.WriteLine(
                    "Exception thrown in GetChannelsCollectionCmd {0}",
                    exception.StackTrace.ToString());
                return false;
            }
            else if (channels == null)
            {
                return false;
            }

            // The result is assumed to be an IClientChannels whose items are ClientChannel; the
            // casts fail otherwise.
            _ClientChannels = (IClientChannels)channels;
            foreach (ClientChannel Channel in _ClientChannels)
            {
                // Each channel gets a new Guid and an empty synchronized observer list. So
                // Observers.Count is 0 when SubscribeToChannels runs right after, and every
                // channel is attached.
                Channel.ID = Guid.NewGuid();
                Channel.Observers = ArrayList.Synchronized(new ArrayList());
            }
            return true;
        }

        public void Initialize()
        {
            if (PopulateChannels())
            {
                //Subscribe to MasterAvailability event//
                MasterAvailabilityHandler.Instance.MasterUnavailable -= new EventHandler<EventArgs>(Instance_MasterUnavailable);
                MasterAvailabilityHandler.Instance.MasterUnavailable += new EventHandler<EventArgs>(Instance_MasterUnavailable);
                EventMediatorFacade.Subscribe(this);
                SubscribeToChannels();
                // Set only after all steps succeed; if loading fails, nothing is hooked and
                // Initialized stays false.
                _Initialized = true;
            }
        }
    }
}
