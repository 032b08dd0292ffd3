/*
 * Runs the app's real entry point on a background thread and drives it from the test thread.
 * RunApp waits until the shared NSApplication has a delegate, runs the test body, then terminates
 * the app if needed and joins the thread. OnLoop runs work synchronously on the main loop, WaitFor
 * polls a condition, and Get and Click reach private members and menu items. These helpers are
 * internal so the other app test classes import them statically. The data folder goes to a
 * temporary XDG_CONFIG_HOME that the static constructor sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreGraphics;
using LrSuperKeys;
using Xunit;

namespace Program.Tests
{
    // 003 runs in this process: its own Main on a thread of its own (the stand-in's main loop),
    // driven from the test through the stand-in's real-API calls on that loop.
    [Collection("Console")]
    public class LrSuperKeysShellTests
    {
        /// <summary>
        /// One temporary folder for the whole test process, so settings written during one app run
        /// are still there for the next.
        /// </summary>
        static readonly string ConfigHome = Directory.CreateTempSubdirectory().FullName;

        static LrSuperKeysShellTests()
        {
            // The app's data folder goes under XDG_CONFIG_HOME (Globals reads it once).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        }

        // Starts the app, runs the body once launching is done, then ends the app unless the
        // body did; returns when the app's Main has returned.
        internal static void RunApp(System.Action body)
        {
            Exception failure = null;
            // The app assembly's entry point, invoked with an empty argument array like a launch
            // without arguments.
            var main = typeof(AppDelegate).Assembly.EntryPoint;
            var app = new Thread(() =>
            {
                // An exception from Main is kept rather than let out of the thread, and is
                // asserted null after the join, so a crash in the app fails the test instead of
                // ending the process.
                try { main.Invoke(null, new object[] { new string[0] }); }
                catch (Exception e) { failure = e; }
            });
            app.Start();
            // Launching counts as done once the shared application has a delegate; the IsAlive
            // check ends the wait if Main returns or throws first.
            while (NSApplication.SharedApplication?.Delegate == null && app.IsAlive)
                Thread.Sleep(10);
            try
            {
                // An empty call that returns only once the loop is taking work, so the body never
                // runs before the loop is live.
                OnLoop(() => { });
                body();
            }
            finally
            {
                // Terminates only if the body did not already end the app, e.g. through Quit; Main
                // then has ten seconds to return.
                if (app.IsAlive)
                    OnLoop(() => NSApplication.SharedApplication.Terminate(null));
                Assert.True(app.Join(10000), "Main did not return");
            }
            Assert.Null(failure);
        }

        internal static void OnLoop(System.Action work) => NSApplication.SharedApplication.InvokeOnMainThread(work);

        internal static void WaitFor(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Polls every 10 ms on the calling thread and fails after ten seconds; the condition
            // does not run on the loop, so conditions that read UI state wrap their reads in
            // OnLoop.
            while (!done())
            {
                Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(10);
            }
        }

        internal static T Get<T>(object owner, string name)
        {
            // Walks up the base types with DeclaredOnly, so private members of base classes are
            // found too. The nearest type wins, and at each level a readable property is tried
            // before a field of the same name.
            for (var t = owner.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                if (t.GetProperty(name, any) is PropertyInfo p && p.CanRead)
                    return (T)p.GetValue(owner);
                if (t.GetField(name, any) is FieldInfo f)
                    return (T)f.GetValue(owner);
            }
            // Neither a property nor a field of that name anywhere in the owner's type chain.
            throw new MissingMemberException(name);
        }

        static NSStatusItem StatusItem =>
            (NSStatusItem)typeof(AppDelegate).GetField("statusBarItem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        internal static NSMenuItem Click(string title)
        {
            NSMenuItem item = null;
            OnLoop(() =>
            {
                var menu = StatusItem.Menu;
                // Looks the item up by title and runs its action as a click would; the item is
                // returned so callers can check its Hidden state afterwards.
                item = menu.ItemWithTitle(title);
                menu.PerformActionForItem(menu.IndexOf(item));
            });
            return item;
        }

        static MainUI MainUI => (MainUI)Globals.mainUI;

        /// <summary>
        /// Unlike Get, this looks only at MainUI's non-public properties, not its fields.
        /// </summary>
        static T Outlet<T>(string name) =>
            (T)typeof(MainUI).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MainUI);

        [Fact]
        public void StartMakesDataFolderStatusMenuAndShowsSpeedKeysPage()
        {
            RunApp(() => OnLoop(() =>
            {
                Assert.True(Directory.Exists(Path.Combine(ConfigHome, "LrSuperKeys")));
                // Hidden items carry a suffix, so the expected array also pins which items start
                // hidden.
                var titles = Array.ConvertAll(StatusItem.Menu.Items, i => i.Title + (i.Hidden ? " (hidden)" : ""));
                Assert.Equal(new[] { "Configure LrSpeedKeys", "Enable Keystrokes", "Enable Lr SpeedKeys (hidden)", "Disable Lr SpeedKeys", "Quit" }, titles);
                Assert.True(MainUI.View.Window.IsVisible);
                Assert.Equal(4, Outlet<NSStackView>("MenuStackView").ArrangedSubviews.Length);
                Assert.Same(MainUI.speedKeysUI.View, Outlet<NSView>("PageView").Subviews[0]);
                Assert.Equal("Speed Keys", Outlet<NSTextField>("lblPage").StringValue);
            }));
        }

        [Fact]
        public void StartOpensThePluginFileAndShowsTheStartedPluginsNameAndId()
        {
            // The editor's helper bundle names another executable, so the plug-in file is started.
            var editor = Directory.CreateTempSubdirectory().FullName;
            var contents = Directory.CreateDirectory(Path.Combine(editor, "Contents/LrSuperKeys/LrSuperKeys.app/Contents")).FullName;
            // The minimal plist: one dict whose CFBundleExecutable is LrSuperKeys.
            File.WriteAllText(Path.Combine(contents, "Info.plist"), "<plist><dict><key>CFBundleExecutable</key><string>LrSuperKeys</string></dict></plist>");
            var plugin = Path.Combine(editor, "LrSKPlugin");
            // A script that only sleeps keeps a real process alive for the app to find; it has to
            // be executable by its owner to start.
            File.WriteAllText(plugin, "#!/bin/sh\nexec sleep 30\n");
            File.SetUnixFileMode(plugin, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // Maps the editor's bundle identifier to the temporary folder and points the plug-in
            // variable at the script.
            Environment.SetEnvironmentVariable("MACBINDINGS_APPS", "com.adobe.LightroomClassicCC7=" + editor);
            Environment.SetEnvironmentVariable("LRSK_PLUGIN_FILE", plugin);
            try
            {
                RunApp(() =>
                {
                    NSRunningApplication started = null;
                    // First waits for a running app named LrSKPlugin, then for the status label to
                    // show its name and process id, e.g. "LrSKPlugin 5123".
                    WaitFor(() => (started = NSWorkspace.SharedWorkspace.RunningApplications.FirstOrDefault(a => a.LocalizedName == "LrSKPlugin")) != null);
                    string status = null;
                    WaitFor(() => { OnLoop(() => status = Outlet<NSTextField>("lblLRConnectionStatus").StringValue); return status == "LrSKPlugin " + started.ProcessIdentifier; });
                });
            }
            finally
            {
                // Clears both variables and ends any plug-in processes even when the test fails,
                // so later runs do not find them.
                Environment.SetEnvironmentVariable("MACBINDINGS_APPS", null);
                Environment.SetEnvironmentVariable("LRSK_PLUGIN_FILE", null);
                foreach (var started in NSWorkspace.SharedWorkspace.RunningApplications.Where(a => a.LocalizedName == "LrSKPlugin"))
                    started.Terminate();
            }
        }

        [Fact]
        public void ConfigureBringsBackTheClosedMainWindow()
        {
            RunApp(() =>
            {
                // Closed on the loop and reopened from the status menu; the window must come back
                // both visible and key.
                OnLoop(() => MainUI.View.Window.Close());
                Click("Configure LrSpeedKeys");
                OnLoop(() => Assert.True(MainUI.View.Window.IsVisible && MainUI.View.Window.IsKeyWindow));
            });
        }

        [Fact]
        public void PageButtonsShowTheirPageTitleAndMarker()
        {
            RunApp(() => OnLoop(() =>
            {
                var buttons = Outlet<NSStackView>("MenuStackView").ArrangedSubviews;
                var pageView = Outlet<NSView>("PageView");
                var mouseUp = NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1);

                buttons[1].MouseUp(mouseUp);
                Assert.Same(MainUI.shortCutsUI.View, pageView.Subviews[0]);
                Assert.True(MainUI.speedKeysUI.View.Hidden);
                Assert.Equal("Shortcuts", Outlet<NSTextField>("lblPage").StringValue);
                // Each button's first subview is its active marker.
                Assert.False(buttons[1].Subviews[0].Hidden);
                Assert.True(buttons[0].Subviews[0].Hidden);

                buttons[0].MouseUp(mouseUp);
                Assert.Same(MainUI.speedKeysUI.View, pageView.Subviews[0]);
                Assert.False(MainUI.speedKeysUI.View.Hidden);
                Assert.Equal("Speed Keys", Outlet<NSTextField>("lblPage").StringValue);
            }));
        }

        [Fact]
        public void EnableKeystrokesRequestsInputMonitoring()
        {
            RunApp(() =>
            {
                // Access starts as Unknown in this process and the menu item turns it into
                // Granted.
                Assert.Equal(IOHIDAccessType.kIOHIDAccessTypeUnknown, IOKit.IOHIDCheckAccess(IOHIDRequestType.kIOHIDRequestTypeListenEvent));
                Click("Enable Keystrokes");
                Assert.Equal(IOHIDAccessType.kIOHIDAccessTypeGranted, IOKit.IOHIDCheckAccess(IOHIDRequestType.kIOHIDRequestTypeListenEvent));
            });
        }

        [Fact]
        public void DisableAndEnableSwapTheMenuItemsAndSwitchTheKeyboardHook()
        {
            RunApp(() =>
            {
                var disable = Click("Disable Lr SpeedKeys");
                var enable = StatusItem.Menu.ItemWithTitle("Enable Lr SpeedKeys");
                try
                {
                    Assert.True(disable.Hidden);
                    Assert.False(enable.Hidden);
                    Assert.False(KeyboardHook.Enabled);
                }
                finally
                {
                    // Re-enabled in finally, so even a failed check leaves the hook on for the
                    // app's shutdown and for later tests.
                    Click("Enable Lr SpeedKeys");
                }
                Assert.False(disable.Hidden);
                Assert.True(enable.Hidden);
                Assert.True(KeyboardHook.Enabled);
            });
        }

        [Fact]
        public void QuitRemovesTheStatusItemAndEndsTheApp()
        {
            NSStatusItem item = null;
            RunApp(() =>
            {
                item = StatusItem;
                Click("Quit");
            });
            // The status item kept from before Quit reports a zero handle once Main has returned.
            Assert.Equal(IntPtr.Zero, item.Handle);
        }
    }
}
