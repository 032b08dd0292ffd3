/*
 * Starts the whole app for each test with RunApp and checks the registration dialog's alerts and
 * the licence page's trial text. Controls are private properties reached by reflection. A button
 * that raises an alert is clicked asynchronously, and the test thread polls for the modal window,
 * reads its message and dismisses it. Server addresses come from FreeLocalUrl, so a test either
 * starts LicenseService there, which refuses the key, or leaves nothing listening to get a network
 * error. Trial state is set by writing FirstStart as a UTC time some days back.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreGraphics;
using LogicNP.CryptoLicensing;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // The registration dialog and the licence page with the licence check in force; the licence
    // server stand-in runs in this process on a port of its own and refuses every key.
    [Collection("Console")]
    public class LicenceTests
    {
        static T Outlet<T>(object owner, string name) =>
            (T)owner.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        static string FreeLocalUrl()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once,
            // so only its number is kept for the URL.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://localhost:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            return url;
        }

        /// <summary>
        /// Written in the round-trip "o" format; daysAgo 10 puts the first start ten days before
        /// now.
        /// </summary>
        static void SetFirstStart(int daysAgo) =>
            AppDelegate.SetLicenseOption("FirstStart", DateTime.UtcNow.AddDays(-daysAgo).ToString("o", CultureInfo.InvariantCulture));

        // The main window's registration button opens the dialog.
        static RegisterViewController OpenRegistration(string serial)
        {
            RegisterViewController dialog = null;
            OnLoop(() =>
            {
                Outlet<NSButton>(Globals.mainUI, "btnRegistration").PerformClick(null);
                // The dialog is taken from whichever window is key after the click, so the
                // registration button has to make it key before the loop call returns.
                dialog = (RegisterViewController)NSApplication.SharedApplication.KeyWindow.ContentViewController;
                Outlet<NSTextField>(dialog, "txtSerial").StringValue = serial;
            });
            return dialog;
        }

        // Clicks the button and answers the alert that comes up; returns the alert's text.
        static string AlertAfterClicking(NSButton button)
        {
            // Queued rather than run through OnLoop, so the test thread stays free to poll while
            // the alert is up.
            NSApplication.SharedApplication.BeginInvokeOnMainThread(() => button.PerformClick(null));
            NSWindow alert = null;
            // Polls every 10 ms and gives up after 500 tries, about five seconds.
            for (int i = 0; alert == null; i++)
            {
                Assert.True(i < 500, "no alert");
                Thread.Sleep(10);
                OnLoop(() => alert = NSApplication.SharedApplication.ModalWindow);
            }
            string text = null;
            OnLoop(() =>
            {
                var views = alert.ContentView.Subviews;
                // The alert's second subview holds the message; its last subview is the button
                // clicked to dismiss it.
                text = ((NSTextField)views[1]).StringValue;
                ((NSButton)views[^1]).PerformClick(null);
            });
            return text;
        }

        [Fact]
        public void RegisteringWithoutASerialAsksForIt()
        {
            RunApp(() =>
            {
                var dialog = OpenRegistration("");
                Assert.Equal(LicenseConfig.SERIAL_ERR_MSG, AlertAfterClicking(Outlet<NSButton>(dialog, "btnRegisterLicense")));
            });
        }

        [Fact]
        public void TheLicenceServerRefusesAnySerial()
        {
            RunApp(() =>
            {
                Globals.LicenseServiceURL = FreeLocalUrl();
                var server = LicenseService.Start(Globals.LicenseServiceURL);
                try
                {
                    var dialog = OpenRegistration("ABCD-1234-EFGH");
                    Assert.Equal(LicenseConfig.INVALID_ERR_MSG, AlertAfterClicking(Outlet<NSButton>(dialog, "btnRegisterLicense")));
                    // A refused key leaves no licensed name stored.
                    Assert.Null(AppDelegate.GetLicenseOption("LicensedName", null));
                }
                finally { server.Stop(); }
            });
        }

        [Fact]
        public void ALicenceServerThatCanNotBeReachedIsANetworkError()
        {
            RunApp(() =>
            {
                // Nothing listens on the freshly picked port, so the connection fails and the
                // dialog reports a network error.
                Globals.LicenseServiceURL = FreeLocalUrl();
                var dialog = OpenRegistration("ABCD-1234-EFGH");
                Assert.Equal(LicenseConfig.NETWORK_ERR_MSG, AlertAfterClicking(Outlet<NSButton>(dialog, "btnRegisterLicense")));
            });
        }

        [Fact]
        public void OkAfterTheTrialRanOutSaysItExpired()
        {
            RunApp(() =>
            {
                // One day past the trial length, so the trial has run out.
                SetFirstStart(LicenseConfig.TRIAL_DAYS + 1);
                var dialog = OpenRegistration("");
                Assert.Equal(LicenseConfig.KEY_EXPIRED_MSG, AlertAfterClicking(Outlet<NSButton>(dialog, "btnOk")));
            });
        }

        [Fact]
        public void LicencePageShowsTrialDaysLeftAndUnregisteredUser()
        {
            RunApp(() =>
            {
                SetFirstStart(10);
                OnLoop(() =>
                {
                    var mouseUp = NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1);
                    // The fourth menu button opens the licence page, which becomes the page view's
                    // first subview.
                    Outlet<NSStackView>(Globals.mainUI, "MenuStackView").ArrangedSubviews[3].MouseUp(mouseUp);
                    var page = Outlet<NSView>(Globals.mainUI, "PageView").Subviews[0];
                    Assert.Equal("Unregistered User", Outlet<NSTextField>(page, "txtLicensedTo").StringValue);
                    // First start ten days ago leaves TRIAL_DAYS - 10 days; a 14-day trial would
                    // show "4 days".
                    Assert.Equal($"{LicenseConfig.TRIAL_DAYS - 10} days", Outlet<NSTextField>(page, "lblDaysRemaining").StringValue);
                });
            });
        }
    }
}
