/*
 * Drives the preferences page on the main loop and checks what each control changes: check boxes
 * are saved to the settings file and forwarded to the plug-in, sliders set the engine's drag
 * sensitivity and send timer, and "check now" reports what a local HTTP listener answers.
 * Persistence is checked by building a fresh UserSettings, which reads the file again. A restart
 * is imitated by replacing Globals.userSettings and building a new PreferencesUIController. The
 * tests share the engine fixture so the socket to the plug-in is up and app.Plugin shows what
 * arrived.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using LrSuperKeys;
using WebKit;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // 003's preferences page, shown through its menu button in the app linked to the plug-in
    // stand-in (the speed-key tests' fixture, which keeps only this run's engine subscribed).
    [Collection("Console")]
    public class PreferencesTests : IClassFixture<SpeedKeysEngineTests.EngineApp>
    {
        /// <summary>
        /// The fixture, kept so the tests can read the settings that reached the plug-in through
        /// app.Plugin.
        /// </summary>
        readonly SpeedKeysEngineTests.EngineApp app;

        public PreferencesTests(SpeedKeysEngineTests.EngineApp app) => this.app = app;

        /// <summary>
        /// Opens the page by sending a left mouse-up at (1,1) to the third button of the main UI's
        /// menu stack. The page is read in the same loop pass, right after the click.
        /// </summary>
        internal static PreferencesUI Page()
        {
            PreferencesUI page = null;
            OnLoop(() =>
            {
                var buttons = Get<NSStackView>(Globals.mainUI, "MenuStackView").ArrangedSubviews;
                buttons[2].MouseUp(NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1));
                page = MainUI.preferencesUI.View;
            });
            return page;
        }

        /// <summary>
        /// Finds every non-public instance property of PreferencesUI whose name starts with "chk"
        /// and casts it to NSButton. Adding such a property changes the count the first test
        /// expects.
        /// </summary>
        static NSButton[] CheckBoxes(PreferencesUI page) =>
            typeof(PreferencesUI).GetProperties(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(p => p.Name.StartsWith("chk")).Select(p => (NSButton)p.GetValue(page)).ToArray();

        [Fact]
        public void EachCheckBoxIsSavedAndReadBackAndThePluginSettingsReachThePlugin()
        {
            var page = Page();
            var boxes = CheckBoxes(page);
            Assert.Equal(16, boxes.Length);
            // Waits for the socket to the plug-in to connect, so the settings sent on each click
            // can arrive.
            WaitFor(() => lrSocketTX.Connected);
            // Each round flips every box, so after two rounds each box is back where it began and
            // both of its states have been saved and checked once.
            for (int round = 0; round < 2; round++)
            {
                var before = boxes.Select(b => b.State).ToArray();
                OnLoop(() => Array.ForEach(boxes, b => b.PerformClick(null)));
                // Each click ticks or unticks its box.
                Assert.All(boxes.Zip(before), b => Assert.NotEqual(b.Second, b.First.State));
                // The settings file as the next start reads it.
                var saved = new UserSettings();
                // The setting key is the box's identifier without "CheckBox" (for example
                // "ContrainCropCheckBox" gives "ContrainCrop"). The stored value is compared with
                // the bool's text, "True" or "False".
                Assert.All(boxes, b => Assert.Equal<object>((b.State == NSCellStateValue.On).ToString(), saved.GetSetting(b.Identifier.Replace("CheckBox", ""), null)));
                var on = (boxes.Single(b => b.Identifier == "ContrainCropCheckBox").State == NSCellStateValue.On).ToString();
                // Only ConstrainCrop is waited for, because it travels over the socket.
                // RevealPanel and AllowPresetsInCatalog are then expected to already hold the same
                // value as the crop box.
                WaitFor(() => app.Plugin.Setting("ConstrainCrop") == on);
                Assert.Equal(on, app.Plugin.Setting("RevealPanel"));
                Assert.Equal(on, app.Plugin.Setting("AllowPresetsInCatalog"));
            }

            // A restart reads the file again, and its preferences page shows what was saved.
            PreferencesUI next = null;
            OnLoop(() =>
            {
                // Replaces the global settings with a fresh read of the file before the new
                // controller builds its page, so the new boxes can only show saved values.
                Globals.userSettings = new UserSettings();
                next = new PreferencesUIController().View;
            });
            // Pairs the old and new boxes by position in the reflected list.
            Assert.Equal(boxes.Select(b => b.State), CheckBoxes(next).Select(b => b.State));
        }

        [Fact]
        public void SlidersSetDragSensitivityAndSendTimerAndTheNudgeIsSaved()
        {
            var page = Page();
            // The send timer is read further down, so the test waits until the engine has created
            // it.
            WaitFor(() => SpeedKeys.sendTimer != null);
            OnLoop(() =>
            {
                var drag = Get<NSSlider>(page, "DragSensitivity");
                drag.DoubleValue = 5;
                // Setting DoubleValue alone fires nothing; PerformClick runs the slider's action
                // as a user change would.
                drag.PerformClick(null);
                Assert.Equal(5, SpeedKeys.SensitivitySliderValue);

                var rate = Get<NSSlider>(page, "UpdateLrRate");
                rate.DoubleValue = 99;
                rate.PerformClick(null);
                Assert.True(SpeedKeys.sendTimer.Enabled);
                Assert.Equal(99, SpeedKeys.sendTimer.Interval);
                // For 99 the label shows the value and, in parentheses, the same value divided by
                // 100: 0.99.
                Assert.Equal("99 (0.99) ", Get<NSTextField>(page, "UpdateLrRateLabel").StringValue);
                // The top stop turns timed sending off.
                rate.DoubleValue = 100;
                rate.PerformClick(null);
                Assert.False(SpeedKeys.sendTimer.Enabled);
                Assert.StartsWith("\u221E", Get<NSTextField>(page, "UpdateLrRateLabel").StringValue);

                // The stepper's value is saved under "HUDMoveHUDHorizontalMinus", as the check on
                // the reread file shows.
                var nudge = Get<NSStepper>(page, "upDownHUDNudge");
                nudge.DoubleValue = 3;
                nudge.PerformClick(null);
            });
            var saved = new UserSettings();
            // The rate saved is 100, the last value set. The 0.0 defaults make a missing key fail
            // the comparison rather than throw.
            Assert.Equal((5.0, 100.0, 3.0), ((double)saved.GetSetting(Prefs.DragSensitivity, 0.0), (double)saved.GetSetting(Prefs.UpdateLrRate, 0.0), (double)saved.GetSetting("HUDMoveHUDHorizontalMinus", 0.0)));

            // A restart (the engine as in a new process) reads the file again: the slider and the engine are at 5.
            OnLoop(() =>
            {
                // Sensitivity is set to 0 first, so the 5 seen afterwards can only come from the
                // new page reading the file.
                SpeedKeys.UpdateDragSensitivity(0);
                Globals.userSettings = new UserSettings();
                Assert.Equal(5, Get<NSSlider>(new PreferencesUIController().View, "DragSensitivity").DoubleValue);
                Assert.Equal(5, SpeedKeys.SensitivitySliderValue);
            });
        }

        [Fact]
        public void CheckNowReportsANewerVersionUpToDateNoVersionAndAnUnreachableAddress()
        {
            var page = Page();
            // The listener sends the version with a space ("9 1"), and the panel is expected to
            // show it dotted as "9.1".
            var version = "9 1";
            string reply = null;
            var port = FreePort();
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            // Answers each request until the listener stops. When reply is null it sends
            // {"UpdateVersion": version}. Both variables are captured, so changing them between
            // clicks changes the next answer.
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply ?? "{\"UpdateVersion\":\"" + version + "\"}"));
                    context.Response.Close();
                }
            });
            // Points the update check at the local listener.
            Globals.UpdateURL = $"http://127.0.0.1:{port}/LrSuperKeys/version?";
            var checkNow = Get<NSButton>(page, "btnUpdatesCheckNow");

            // Newer: the notifications panel shows it.
            OnLoop(() => checkNow.PerformClick(null));
            NotificationsUI panel = null;
            // Polls the app's windows on the main loop until a NotificationsUI panel appears.
            WaitFor(() => { OnLoop(() => panel = NSApplication.SharedApplication.Windows.OfType<NotificationsUI>().FirstOrDefault()); return panel != null; });
            Assert.Contains("LrSuperKeys 9.1 is available.", Get<WKWebView>(panel, "webView").Html);
            // Hides the panel so the next check's alert is found as the modal window.
            OnLoop(() => panel.OrderOut(null));

            // The running version (the assembly's 1.0): an alert says it is up to date.
            version = "1 0";
            Assert.Contains("LrSuperKeys is up to date.", Alert(checkNow));

            // A reply that is no version is told, and the app goes on.
            reply = "<html>offline</html>";
            Assert.Contains("gave no version", Alert(checkNow));

            // With the listener stopped, the next request has nothing to connect to.
            server.Stop();
            Assert.Contains("could not be reached", Alert(checkNow));
        }

        // Clicks the button, waits for the alert it brings up, and answers it; returns its texts.
        static string Alert(NSButton button)
        {
            // The click runs on the main loop; the alert is then awaited from the test thread.
            OnLoop(() => button.PerformClick(null));
            WaitFor(() => NSApplication.SharedApplication.ModalWindow != null);
            string text = null;
            OnLoop(() =>
            {
                var views = NSApplication.SharedApplication.ModalWindow.ContentView.Subviews;
                // Joins every text field of the alert, message and details alike, one per line.
                // The first button is clicked to dismiss the modal window so the next click can
                // raise another.
                text = string.Join("\n", views.OfType<NSTextField>().Select(t => t.StringValue));
                views.OfType<NSButton>().First().PerformClick(null);
            });
            return text;
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped at once so
            // the HttpListener can bind the port it was given.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
