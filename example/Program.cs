/*
 * Runs the client channel cycle once: registers a Speed channel, starts the handler, pushes a
 * value and prints, simulates master loss and prints again, then shuts down.
 */
#:project ../src/Navsuite.csproj
using System;
using Torrimex.Navsuite.ClientChannelHandling;
using Torrimex.Navsuite.ClientChannels;
using Torrimex.Navsuite.ModelServer;
using Torrimex.Navsuite.ServerStatusTracking;

class Program
{
    static void Main()
    {
        ModelServerFacade.AddChannel("Speed", "Speed");
        ClientChannelHandler.Instance.Initialize();
        // Pushed after Initialize because the model server publishes a value only while the
        // channel has an observer attached.
        ModelServerFacade.SetChannelValue("Speed", 12.5, "12.5 kn");
        PrintChannels();
        MasterAvailabilityHandler.Instance.OnMasterUnavailable();
        PrintChannels();
        ClientChannelHandler.Instance.ShutDown();
    }

    private static void PrintChannels()
    {
        foreach (ClientChannel channel in ClientChannelHandler.Instance.ClientChannels)
        {
            Console.WriteLine("{0}: {1}", channel.ChannelID, channel.TextValue);
        }
    }
}
