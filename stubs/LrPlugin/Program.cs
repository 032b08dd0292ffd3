// Stand-in for the photo editor's plug-in that 003 (LrSuperKeys) drives: the editor is a host
// program that can't be had here. It plays the plug-in's side of the link with its own state
// (develop-parameter values, settings, preset lists) and answers from that state.
//
// Protocol (as the helper's sources imply it; plain UTF-8 text on two loopback TCP links, the
// plug-in listening on both):
// - Send port (the helper's rxPort, LRSK_RX_PORT): plug-in -> helper. Each message is one packet
//   ending in "\n"; fields are separated by ':' and field 0 is the command. Lists inside a packet
//   put one entry per line, lines separated by "\r" (the helper reads them with a StringReader).
//     Module:<module>                      the editor's current module (e.g. develop)
//     Tool:<tool>                          the current tool (e.g. loupe, masking)
//     AppSettings:<FStopValues>            the editor's settings: f-stop values, comma-separated
//     ParamValue:<Param>:<value>:<min>:<max>   a develop parameter's value and range
//     DevelopPresets:<Folder>|<Name>|<ID>\r...   every develop preset
//     MaskingPresets:<file name>\r...      every masking preset file
// - Receive port (the helper's txPort, LRSK_TX_PORT): helper -> plug-in, one command a line.
//     AppReady                             answered with Module, Tool, DevelopPresets, MaskingPresets
//     RequestAppSettings                   answered with AppSettings
//     LrCAction:<Param>,<delta>            changes the parameter by delta within its range;
//                                          answered with ParamValue
//     LrCReset:<Param>                     puts the parameter back to its default (the editor's
//                                          own); answered with ParamValue
//     LrCSettings:<Name>,<value>           stores a plug-in setting (AllowPresetsInCatalog, ...)
//     LrFunction:<Name>,<value>            stores a function switch (e.g. AutoSyncEnabled,true)
//     DevelopPreset:<ID>                   applies the preset's values; a ParamValue per value
//     MaskingPreset:<file name>            starts a mask from the preset; answered with Tool:masking
// Ports: LRSK_RX_PORT / LRSK_TX_PORT, else 58765 / 58766 (the helper reads the same settings).
// The helper drops a packet whose rest has not come within 2 s. When the plug-in stops, both links
// close and the helper reports the dropped link; a helper that leaves may connect again later.
using System;
using System.Net.Sockets;
using System.Threading;

namespace LrPlugin
{
    static class Program
    {
        static void Main()
        {
            int sendPort = Port("LRSK_RX_PORT", LrPluginServer.DefaultSendPort);
            int receivePort = Port("LRSK_TX_PORT", LrPluginServer.DefaultReceivePort);
            var plugin = new LrPluginServer(sendPort, receivePort);
            plugin.Log = Console.WriteLine;
            // A second instance (the editor reloading the plug-in) waits until the first one
            // has let the ports go.
            while (true)
            {
                try
                {
                    plugin.Start();
                    break;
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    plugin.Stop();
                    plugin = new LrPluginServer(sendPort, receivePort) { Log = Console.WriteLine };
                    Thread.Sleep(500);
                }
            }
            Console.WriteLine("LrPlugin stand-in: sending on 127.0.0.1:" + plugin.SendPort + ", receiving on 127.0.0.1:" + plugin.ReceivePort);
            new ManualResetEvent(false).WaitOne();
        }

        static int Port(string name, int port)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? port : int.Parse(value);
        }
    }
}
