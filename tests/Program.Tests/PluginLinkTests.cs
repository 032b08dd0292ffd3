/*
 * Starts the app once for the whole class on its own thread, points it through environment
 * variables at a temporary editor folder and at an LrPluginServer in this process, and checks the
 * link between them. The tests cover the handshake, each kind of message, and a link that drops
 * and is made again. Because all tests share one run, they wait for state instead of assuming it.
 * Dispose ends the app on its loop, stops the current server and clears the variables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AppKit;
using LrPlugin;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // 003's link to the editor plug-in, against the plug-in stand-in (run in this process on ports
    // of its own). The app runs once for these tests; the editor folder it finds names the plug-in
    // file as already loaded, so ConnectToLR links without starting a process.
    [Collection("Console")]
    public class PluginLinkTests : IClassFixture<PluginLinkTests.App>
    {
        public class App : IDisposable
        {
            /// <summary>
            /// The server the app links to first; its record of received messages is still read
            /// after Plugin is replaced.
            /// </summary>
            public readonly LrPluginServer First = new LrPluginServer(0, 0);
            /// <summary>
            /// The server linked now; the dropped-link test replaces it with a new one on the same
            /// ports.
            /// </summary>
            public LrPluginServer Plugin;
            readonly Thread main;

            public App()
            {
                // Same data folder as the shell tests (Globals reads it once).
                RuntimeHelpers.RunClassConstructor(typeof(LrSuperKeysShellTests).TypeHandle);
                Plugin = First;
                Plugin.Start();
                // Builds the editor folder: an empty plug-in file and an app bundle whose
                // Info.plist names that file as its executable.
                var editor = Directory.CreateTempSubdirectory().FullName;
                var pluginFile = Path.Combine(editor, "LrSuperKeys.lrplugin");
                File.WriteAllText(pluginFile, "");
                var contents = Directory.CreateDirectory(Path.Combine(editor, "Contents/LrSuperKeys/LrSuperKeys.app/Contents")).FullName;
                File.WriteAllText(Path.Combine(contents, "Info.plist"),
                    "<plist><dict><key>CFBundleExecutable</key><string>" + pluginFile + "</string></dict></plist>");
                Set("MACBINDINGS_APPS", "com.adobe.LightroomClassicCC7=" + editor);
                Set("LRSK_PLUGIN_FILE", pluginFile);
                // The ports are crossed: the app receives on the server's send port and sends to
                // its receive port.
                Set("LRSK_RX_PORT", Plugin.SendPort.ToString());
                Set("LRSK_TX_PORT", Plugin.ReceivePort.ToString());
                // The app's entry point runs on its own thread with no arguments, and the
                // constructor waits until the delegate is set.
                main = new Thread(() => typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
                main.Start();
                WaitFor(() => NSApplication.SharedApplication?.Delegate != null);
                WaitFor(() => First.Received.Contains("AppReady")); // this run's engine (an earlier run's statics stay set)
            }

            public void Dispose()
            {
                OnLoop(() => NSApplication.SharedApplication.Terminate(null));
                // Waits at most 10 seconds for the entry point to return.
                main.Join(10000);
                Plugin.Stop();
                foreach (var name in new[] { "MACBINDINGS_APPS", "LRSK_PLUGIN_FILE", "LRSK_RX_PORT", "LRSK_TX_PORT" })
                    Set(name, null);
            }

            static void Set(string name, string value) => Environment.SetEnvironmentVariable(name, value);
        }

        readonly App app;

        public PluginLinkTests(App app) => this.app = app;

        /// <summary>
        /// Reads a non-public outlet property of the main UI by reflection.
        /// </summary>
        static T Outlet<T>(string name) =>
            (T)typeof(MainUI).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Globals.mainUI);

        /// <summary>
        /// Reads a non-public field of the app delegate, such as a menu item, by reflection.
        /// </summary>
        static NSMenuItem MenuItem(string name) =>
            (NSMenuItem)typeof(AppDelegate).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NSApplication.SharedApplication.Delegate);

        [Fact]
        public void HandshakeSendsAppReadyAndAsksOnceForTheSettings()
        {
            // FStopValues arrives with the settings answer; once it is set, the opening messages
            // can be checked.
            WaitFor(() => SpeedKeys.lr_Params?.FStopValues == "1.4,2,2.8,4,5.6,8,11,16,22");
            // The first two messages must be AppReady and then RequestAppSettings, and the request
            // must appear only once.
            Assert.Equal(new[] { "AppReady", "RequestAppSettings" }, app.First.Received.Take(2));
            Assert.Single(app.First.Received, "RequestAppSettings");
        }

        [Fact]
        public void EachMessageKindReachesTheEngineAndARepeatIsDropped()
        {
            // Waits for the masking presets before checking the module, the tool and both preset
            // lists.
            WaitFor(() => LrCPresets.MaskingPresets != null);
            Assert.Equal(("develop", "loupe"), (Globals.CurrentLrModule, Globals.CurrentLrTool));
            Assert.Equal(new[] { "Bright", "Punchy", "Warm" }, LrCPresets.DevelopPresets.Select(p => p.Name));
            Assert.Equal("Colour", LrCPresets.DevelopPresets[2].Folder);
            Assert.Equal(new[] { "Dodge.xmp", "Burn.xmp", "Soften Skin.xmp" }, LrCPresets.MaskingPresets);
            Assert.False(LrCPresets.ReceivingAll || LrCPresets.ReceivingMaskingPresets);

            // The plug-in keeps Exposure within -5..5 and answers with the value it now has.
            LrCAccess.RunFunctionCommand(Constants.LrCAction, "Exposure,9", "");
            WaitFor(() => SpeedKeys.lr_Params.lastParam == "Exposure" && SpeedKeys.lr_Params.lastValue == "5");
            // The answer also sets the limits to -5 and 5.
            Assert.Equal((-5m, 5), (SpeedKeys.lr_Params.minValue, SpeedKeys.lr_Params.maxValue));

            // The same answer again is dropped; the next, different message is taken.
            SpeedKeys.lr_Params.lastValue = null;
            LrCAccess.RunFunctionCommand(Constants.LrCAction, "Exposure,1", "");
            lrSocketTX.SendCommand("MaskingPreset:Dodge.xmp");
            WaitFor(() => Globals.CurrentLrTool == "masking");
            // lastValue stays null: the repeated Exposure answer was dropped, while the masking
            // message after it was applied.
            Assert.Null(SpeedKeys.lr_Params.lastValue);
        }

        [Fact]
        public void DroppedLinkShowsReconnectAndTheButtonLinksAgainWithTheMenuFollowing()
        {
            WaitFor(() => lrSocketTX.Connected && SpeedKeys.lr_Params.FStopValues != "");
            // The ports are kept so that a new server can take them.
            var (sendPort, receivePort) = (app.Plugin.SendPort, app.Plugin.ReceivePort);
            app.Plugin.Stop();
            // Once the server stops, the app shows the reconnect button and the status label and
            // offers Enable in the menu.
            WaitFor(() => { bool shown = false; OnLoop(() => shown = !Outlet<NSButton>("btnConnectLR").Hidden); return shown; });
            OnLoop(() =>
            {
                Assert.False(Outlet<NSTextField>("lblLRConnectionStatus").Hidden);
                Assert.False(MenuItem("mnuEnableLrSK").Hidden);
                Assert.True(MenuItem("mnuDisableLrSK").Hidden);
            });
            WaitFor(() => !lrSocketRX.Connected); // else the click finds the old link still up

            app.Plugin = new LrPluginServer(sendPort, receivePort);
            app.Plugin.Start();
            OnLoop(() => Outlet<NSButton>("btnConnectLR").PerformClick(null));
            WaitFor(() => app.Plugin.Received.Contains("AppReady"));
            // Everything sent before this marker has arrived: AppReady, and no second settings request.
            LrCAccess.RunFunctionCommand(Constants.LrCSettings, "RevealPanel,True", "");
            WaitFor(() => app.Plugin.Setting("RevealPanel") == "True");
            // Only AppReady and the marker reach the new server, so relinking sent no second
            // settings request.
            Assert.Equal(new[] { "AppReady", "LrCSettings:RevealPanel,True" }, app.Plugin.Received);

            // The link is back: the menu offers Disable again, and Disable turns the helper off.
            OnLoop(() => Assert.True(MenuItem("mnuEnableLrSK").Hidden));
            // The finally block turns the helper back on so later tests find it enabled.
            Click("Disable Lr SpeedKeys");
            try
            {
                Assert.False(SpeedKeys.Enabled);
                Assert.False(MenuItem("mnuEnableLrSK").Hidden);
                Assert.True(MenuItem("mnuDisableLrSK").Hidden);
            }
            finally
            {
                Click("Enable Lr SpeedKeys");
            }
        }
    }
}
