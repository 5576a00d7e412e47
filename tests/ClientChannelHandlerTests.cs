/*
 * xUnit tests run the ClientChannelHandler singleton against the in-memory model server with two
 * channels, Speed and Depth. The static constructor registers them once per run. Each test
 * instance calls ShutDown and then Initialize, so every test starts on a restarted handler,
 * although the singleton and the server state are shared between tests.
 */
using System;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Toolkit.LanguageTranslation;
using Xunit;

public class ClientChannelHandlerTests
{
    private ClientChannelHandler _Handler = ClientChannelHandler.Instance;

    static ClientChannelHandlerTests()
    {
        ModelServerFacade.AddChannel("Speed", "Speed");
        ModelServerFacade.AddChannel("Depth", "Depth");
    }

    public ClientChannelHandlerTests()
    {
        _Handler.ShutDown();
        _Handler.Initialize();
    }

    /// <summary>
    /// Builds a plain channel to act as observer, with its own empty Observers list so that its
    /// OnChannelChanged loop works, and hangs it on the handler's channel; its TextValue then shows
    /// whatever that channel forwards.
    /// </summary>
    private ClientChannel Observe(string channelID)
    {
        ClientChannel observer = new ClientChannel(channelID, null);
        observer.Observers = new System.Collections.ArrayList();
        _Handler.ClientChannels.GetChannel(channelID).Observers.Add(observer);
        return observer;
    }

    [Fact]
    public void InitializeLoadsAndAttachesTheChannels()
    {
        foreach (string channelID in new string[] { "Speed", "Depth" })
        {
            // HashSet.Add returns false for a Guid already present, so false shows that the
            // handler channel's ID is already attached.
            Assert.False((bool)ModelServerFacade.TryExecuteCommand(new AttachChannelObserverCmd(channelID, _Handler.ClientChannels.GetChannel(channelID).ID), out _));
        }
    }

    [Fact]
    public void ServerChangeReachesItsChannelAndObserversOnly()
    {
        ClientChannel speed = Observe("Speed");
        ClientChannel depth = Observe("Depth");
        ModelServerFacade.SetChannelValue("Speed", 12.5, "12.5 kn");
        Assert.Equal("12.5 kn", speed.TextValue);
        // Only Speed was published, so the Depth observer keeps its initial null.
        Assert.Null(depth.TextValue);
    }

    [Fact]
    public void UnitFormatChangeReachesThatMeasurementTypeOnly()
    {
        // The values are set before the observers exist, so the observers only see what the unit
        // format event replays: "12.5 kn" for Speed, and nothing for Depth.
        ModelServerFacade.SetChannelValue("Speed", 12.5, "12.5 kn");
        ModelServerFacade.SetChannelValue("Depth", 40.2, "40.2 m");
        ClientChannel speed = Observe("Speed");
        ClientChannel depth = Observe("Depth");
        EventMediatorFacade.Publish(new LocalUnitFormatChangedEventArgs("Speed"));
        Assert.Equal("12.5 kn", speed.TextValue);
        Assert.Null(depth.TextValue);
    }

    [Fact]
    public void MasterLossLeavesEveryChannelWithoutValue()
    {
        ModelServerFacade.SetChannelValue("Speed", 12.5, "12.5 kn");
        MasterAvailabilityHandler.Instance.OnMasterUnavailable();
        foreach (ClientChannel channel in _Handler.ClientChannels)
        {
            Assert.False(channel.IsAvailable);
            Assert.Equal(LT.NoValue, channel.TextValue);
        }
    }

    [Fact]
    public void ShutDownDetachesUnsubscribesAndDisposes()
    {
        // Calls Initialize a second time on top of the constructor's call before shutting down.
        _Handler.Initialize();
        IClientChannels channels = _Handler.ClientChannels;
        Guid observerID = channels.GetChannel("Speed").ID;
        _Handler.ShutDown();
        // Detach returns false when the Guid is no longer in the set, which shows that ShutDown
        // detached the channel.
        Assert.False((bool)ModelServerFacade.TryExecuteCommand(new DetachChannelObserverCmd("Speed", observerID), out _));
        Assert.Empty(channels);
        // Neither call asserts anything; the test passes only if both run without throwing after
        // shutdown.
        EventMediatorFacade.Publish(new ChannelChangedEventArgs("Speed", 1.0, "1 kn", true));
        MasterAvailabilityHandler.Instance.OnMasterUnavailable();
    }
}
