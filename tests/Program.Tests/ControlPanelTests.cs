/*
 * Drives the speed-menu control panel through the app fixture shared with the speed-key engine
 * tests, using the loop helpers imported from LrSuperKeysShellTests. Each test first makes sure
 * the panel is on screen, then works its controls, found by name through reflection, on the main
 * loop. It checks the effects in settings, in the commands the plugin received or in the rows of
 * the presets list. A click that raises a modal prompt is queued with Later, and Answer then waits
 * for the prompt from the test thread and fills it in. Window, settings and handlers are static
 * and carry over from test to test, which is why the class sits in the Console collection and each
 * test sets the state it needs first.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // 003's control panel (the speed menu), brought up by the speed-menu key in the app linked to
    // the plug-in stand-in (the speed-key tests' fixture).
    [Collection("Console")]
    public class ControlPanelTests : IClassFixture<SpeedKeysEngineTests.EngineApp>
    {
        /// <summary>
        /// The shared app fixture; only its Plugin record of received text is read here.
        /// </summary>
        readonly SpeedKeysEngineTests.EngineApp app;

        public ControlPanelTests(SpeedKeysEngineTests.EngineApp app) => this.app = app;

        /// <summary>
        /// The panel window belongs to the app's static speedMenu controller, so every test sees
        /// the same window in whatever state the previous test left it.
        /// </summary>
        static NSWindow Window => LrSuperKeysApp.speedMenu.Window;

        // Presses the speed-menu key (F13) as the keyboard does.
        static void SpeedMenuKey()
        {
            // A key-down followed by a key-up at the HID tap location, the same pair a physical
            // press produces, so the panel opens through the app's keyboard handling.
            CGEvent.Post(new CGEvent(null, (ushort)NSKey.F13, true), CGEventTapLocation.HID);
            CGEvent.Post(new CGEvent(null, (ushort)NSKey.F13, false), CGEventTapLocation.HID);
        }

        static SpeedMenuViewController Panel()
        {
            bool shown = false;
            // Visibility is read on the main loop, and the toggle runs only when the window is
            // hidden, because toggling a visible window would hide it.
            OnLoop(() => shown = Window.IsVisible);
            if (!shown)
                LrSuperKeysApp.ToggleSpeedMenuWindow();
            WaitFor(() => { OnLoop(() => shown = Window.IsVisible); return shown; });
            // The named controls the tests look up hang off this content controller.
            return (SpeedMenuViewController)LrSuperKeysApp.speedMenu.ContentViewController;
        }

        // Answers the prompt that is up: types the text, clicks the button; returns the prompt's message.
        static string Answer(string text, int button)
        {
            // The click that raises the prompt was queued with Later, so it runs while this thread
            // waits here.
            WaitFor(() => NSApplication.SharedApplication.ModalWindow != null);
            string message = null;
            OnLoop(() =>
            {
                var views = NSApplication.SharedApplication.ModalWindow.ContentView.Subviews;
                // The prompt's second text field holds the message and its last text field is the
                // input. Buttons go by index, so 0 is the first button laid out, which adds a name
                // or confirms a deletion in these tests.
                message = views.OfType<NSTextField>().ElementAt(1).StringValue;
                views.OfType<NSTextField>().Last().StringValue = text;
                views.OfType<NSButton>().ElementAt(button).PerformClick(null);
            });
            // Waits for the prompt to close before returning, so the next prompt or assertion does
            // not meet this one still up.
            WaitFor(() => NSApplication.SharedApplication.ModalWindow == null);
            return message;
        }

        /// <summary>
        /// Queues work on the main loop and returns at once, whereas OnLoop waits for the work to
        /// finish.
        /// </summary>
        static void Later(System.Action work) => NSApplication.SharedApplication.BeginInvokeOnMainThread(work);

        static string[] Rows(SpeedMenuViewController panel)
        {
            string[] rows = null;
            // Reads the label of every row in the presets stack in arranged order, so index 0 is
            // the row the stack lays out first.
            OnLoop(() => rows = ((NSStackView)Get<NSScrollView>(panel, "LocalPresetsScrollView").DocumentView).ArrangedSubviews
                .Select(v => ((SKTextView)v).TextField.StringValue).ToArray());
            return rows;
        }

        [Fact]
        public void SpeedMenuKeyShowsThePanelAndHideClosesIt()
        {
            // Closes first, so the key press has to show a hidden window whatever an earlier test
            // left open.
            OnLoop(() => Window.Close());
            SpeedMenuKey();
            bool shown = false;
            WaitFor(() => { OnLoop(() => shown = Window.IsVisible); return shown; });
            OnLoop(() =>
            {
                Assert.Equal("Control Panel", Window.Title);
                // The hide click runs inside the same loop call, so visibility can be checked
                // straight after it.
                Get<NSButton>(LrSuperKeysApp.speedMenu.ContentViewController, "btnHide").PerformClick(null);
                Assert.False(Window.IsVisible);
            });
        }

        [Fact]
        public void MovingThePanelSavesWhereItIs()
        {
            Panel();
            // The stored setting is the origin as "x,y", here "420,310", read back through a new
            // UserSettings.
            OnLoop(() => Window.SetFrameOrigin(new CGPoint(420, 310)));
            Assert.Equal("420,310", new UserSettings().GetSetting(Prefs.SpeedMenuPosition, ""));
        }

        [Fact]
        public void DisablePluginTurnsTheHelperOffAndOnAsTheStatusMenuDoes()
        {
            var panel = Panel();
            // The toggle event is static: only this run's main window may answer it.
            var handlers = typeof(SpeedMenuViewController).GetField("toggleLRSKEnabledHandler", BindingFlags.NonPublic | BindingFlags.Static);
            // Keeps only the delegates whose target is this run's main UI and chains them again
            // with Combine, starting from null. With handlers left by two earlier runs plus this
            // one, two are dropped and one remains; if none match, the field becomes null.
            handlers.SetValue(null, ((Delegate)handlers.GetValue(null)).GetInvocationList().Where(h => h.Target == Globals.mainUI).Aggregate((Delegate)null, Delegate.Combine));
            var menu = (AppDelegate)NSApplication.SharedApplication.Delegate;
            // Reads the AppDelegate's private menu-item fields by name, so the checks see the same
            // items the status menu shows.
            NSMenuItem Item(string name) => (NSMenuItem)typeof(AppDelegate).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            OnLoop(() =>
            {
                var box = Get<NSButton>(panel, "chkDisablePlugin");
                // Forced Off first, so the click always turns the box On and disables the plugin,
                // whatever state an earlier test left.
                box.State = NSCellStateValue.Off;
                box.PerformClick(null);
                // Disabled means speed keys and the keyboard hook are both off and Enable is
                // visible, the same state the status menu's Disable leaves.
                Assert.False(SpeedKeys.Enabled || KeyboardHook.Enabled || Item("mnuEnableLrSK").Hidden);
                Assert.True(Item("mnuDisableLrSK").Hidden);

                // The second click clears the box and everything returns to enabled, so the app is
                // left as later tests expect it.
                box.PerformClick(null);
                Assert.True(SpeedKeys.Enabled && KeyboardHook.Enabled && Item("mnuEnableLrSK").Hidden);
                Assert.False(Item("mnuDisableLrSK").Hidden);
            });
        }

        [Fact]
        public void CompactListAndAutoHideAreKept()
        {
            var panel = Panel();
            OnLoop(() =>
            {
                foreach (var name in new[] { "chkCompactList", "AutoHideSpeedMenuSwitch" })
                {
                    var box = Get<NSButton>(panel, name);
                    // Set Off and then clicked, so both boxes end On whatever their starting
                    // state.
                    box.State = NSCellStateValue.Off;
                    box.PerformClick(null);
                }
            });
            // The two options are read back from different stores: the compact list through
            // UserSettings, auto-hide straight from standard user defaults.
            Assert.Equal(true, new UserSettings().GetSetting("ListCompact", false));
            Assert.True(NSUserDefaults.StandardUserDefaults.BoolForKey("SpeedMenuAutoHide"));
        }

        [Fact]
        public void MaskButtonsSendTheirCommandsToThePlugin()
        {
            var panel = Panel();
            // Pairs each mask button with the suffix its command should carry; the sky button's
            // suffix is Ai.
            var buttons = new[] { ("btnSelectSky", "Ai"), ("btnSelectSubject", "Subject"), ("btnSelectBackground", "Background"), ("btnSelectObjects", "Object"), ("btnSelectPeople", "People") };
            // All five clicks run in one pass on the loop; each command text is then polled for
            // separately, up to WaitFor's ten-second limit, so the arrival order does not matter.
            OnLoop(() => Array.ForEach(buttons, b => Get<NSButton>(panel, b.Item1).PerformClick(null)));
            foreach (var (_, mask) in buttons)
                WaitFor(() => app.Plugin.Received.Contains("bits--editMasking--1--DefaultSelect" + mask + "();"));
        }

        [Fact]
        public void PresetsAreAddedSelectedReorderedAndDeletedAndKeptAfterARestart()
        {
            var panel = Panel();
            foreach (var name in new[] { "Portrait", "Landscape" })
            {
                // Queued with Later because the add button raises a name prompt; Answer types the
                // name and button 0 confirms it.
                Later(() => Get<NSButton>(panel, "btnAddLocalPreset").PerformClick(null));
                Answer(name, 0);
            }
            // The rows stand last first, the last state at the top; the new one is active.
            Assert.Equal(new[] { "Last State", "Landscape", "Portrait" }, Rows(panel));
            // The stored order is a JSON array in the order the presets were added, while the rows
            // show the newest right under Last State.
            Assert.Equal("[\"Portrait\",\"Landscape\"]", AppSettings.ActiveLocalAdjustmentsPresetOrder);
            Assert.Equal("Landscape", AppSettings.ActiveLocalAdjustmentsPreset);

            // Select through the list box.
            OnLoop(() =>
            {
                var presets = Get<NSComboBox>(panel, "cboLocalPresets");
                // Finds Portrait's index among the combo box values and selects it, which alone
                // makes it the active preset.
                presets.SelectItem(Array.IndexOf(presets.Values.Select(v => v.ToString()).ToArray(), "Portrait"));
            });
            Assert.Equal("Portrait", AppSettings.ActiveLocalAdjustmentsPreset);

            // Drag Portrait above Landscape: the rows change places, then the mouse comes up.
            OnLoop(() =>
            {
                // Gives the three rows frames 30 points high with y growing upward (y = 60, 30, 0
                // for rows 0, 1, 2), then swaps rows 1 and 2 so Portrait stands where Landscape
                // was. The check after the mouse-up shows the stack reordered to match.
                var stack = (DragStackView)Get<NSScrollView>(panel, "LocalPresetsScrollView").DocumentView;
                var rows = stack.ArrangedSubviews;
                for (int i = 0; i < rows.Length; i++)
                    rows[i].Frame = new CGRect(0, 30 * (rows.Length - 1 - i), 200, 30);
                (rows[1].Frame, rows[2].Frame) = (rows[2].Frame, rows[1].Frame);
                stack.MouseUp(NSEvent.MouseEvent(NSEventType.LeftMouseUp, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1));
            });
            Assert.Equal(new[] { "Last State", "Portrait", "Landscape" }, Rows(panel));

            // A click on the active row does nothing; on another it asks, and Yes deletes it.
            SKTextView Row(string name) => ((NSStackView)Get<NSScrollView>(panel, "LocalPresetsScrollView").DocumentView).ArrangedSubviews
                .Cast<SKTextView>().Single(r => r.TextField.StringValue == name);
            // A single mouse-down at (1, 1) is reused for both rows.
            var click = NSEvent.MouseEvent(NSEventType.LeftMouseDown, new CGPoint(1, 1), 0, 0, 0, null, 0, 1, 1);
            // Portrait is the active preset, so this click runs straight on the loop and no prompt
            // is left open.
            OnLoop(() => Row("Portrait").MouseDown(click));
            Assert.Null(NSApplication.SharedApplication.ModalWindow);
            // Landscape is not active, so its click raises a prompt; queuing it keeps the test
            // thread free for Answer.
            Later(() => Row("Landscape").MouseDown(click));
            Assert.Equal("Delete the Landscape preset?", Answer("", 0));
            Assert.Equal(new[] { "Last State", "Portrait" }, Rows(panel));

            // A restart reads the store again.
            SpeedMenuViewController next = null;
            OnLoop(() =>
            {
                // A new settings object and a new controller, with View read to make it load its
                // view, so its rows can only come from what was stored.
                Globals.userSettings = new UserSettings();
                next = new SpeedMenuViewController();
                _ = next.View;
            });
            Assert.Equal(new[] { "Last State", "Portrait" }, Rows(next));
            Assert.Equal("[\"Portrait\"]", AppSettings.ActiveLocalAdjustmentsPresetOrder);
            // Deleting removes the preset itself, not only its place in the order.
            Assert.DoesNotContain("Landscape", AppSettings.LocalAdjustmentPresets);
        }
    }
}
