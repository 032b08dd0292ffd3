/*
 * Checks each preferences switch by its effect: a test ticks a checkbox or sets the nudge stepper,
 * then drives speed keys with Keys, posts mouse events with Mouse, and reads the HUD or the
 * plug-in server's record. The EngineApp fixture keeps one app running for the first class, so
 * each test ticks its box a second time to leave the preference as it found it. The second class
 * starts the app several times in this process and checks the preferences read at start, saving a
 * preference in one run and looking for its effect in the next.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using AppKit;
using CoreGraphics;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;
using static Program.Tests.PreferencesTests;
using static Program.Tests.SpeedKeysEngineTests;

namespace Program.Tests
{
    // Each switch of 003's preferences page at work: changed on the page, then seen through a key,
    // the mouse or the link, in the HUD or in the plug-in stand-in (the speed-key tests' fixture).
    [Collection("Console")]
    public class PreferenceEffectsTests : IClassFixture<EngineApp>
    {
        static HUDWindow Hud => (HUDWindow)LrSuperKeysApp.hud.Window;

        // Clicks a checkbox of the preferences page: it flips, and the page hears it.
        internal static void Tick(string box)
        {
            // The page's view is looked up off the loop; only the click runs on it.
            var check = Get<NSButton>(Page(), box);
            OnLoop(() => check.PerformClick(null));
        }

        // Posts a mouse event at x (always the same height); returns once the taps saw it.
        internal static void Mouse(CGEventType type, double x, CGMouseButton button = CGMouseButton.Left, long clicks = 1)
        {
            // The height is fixed at 300; the click count goes into the click-state field, so a
            // second down/up pair with 2 reads as a double click.
            var mouse = new CGEvent(null, type, new CGPoint(x, 300), button);
            mouse.SetLongValueField(CGEventField.MouseEventClickState, clicks);
            CGEvent.Post(mouse, CGEventTapLocation.HID);
            // The empty OnLoop returns only once the loop has run the work queued before it.
            OnLoop(() => { });
        }

        static void DoubleClick(double x)
        {
            // One down/up pair with click state 1, then one with click state 2.
            foreach (var clicks in new[] { 1, 2 })
            {
                Mouse(CGEventType.LeftMouseDown, x, clicks: clicks);
                Mouse(CGEventType.LeftMouseUp, x, clicks: clicks);
            }
        }

        static void MiddleClick(double x)
        {
            Mouse(CGEventType.OtherMouseDown, x, CGMouseButton.Center);
            Mouse(CGEventType.OtherMouseUp, x, CGMouseButton.Center);
        }

        // Waits until the HUD is up with the parameter (and the value, when given); returns the value.
        static decimal Shown(string param, decimal? value = null)
        {
            decimal shown = 0;
            WaitFor(() =>
            {
                bool up = false;
                // The value is parsed in invariant culture; a label that is not a number keeps the
                // wait going.
                OnLoop(() => up = Hud.IsVisible && Hud.ParameterLabel.StringValue == param
                    && decimal.TryParse(Hud.ParamValueLabel.StringValue, NumberStyles.Number, CultureInfo.InvariantCulture, out shown));
                return up && (value == null || shown == value);
            });
            return shown;
        }

        static void Hidden() => WaitFor(() => { bool gone = false; OnLoop(() => gone = !Hud.IsVisible); return gone; });

        [Fact]
        public void EnableHUDOffKeepsTheHUDDownForASpeedKey()
        {
            Keys("+S");
            // Notes the current Shadows value from the HUD.
            var value = Shown("Shadows");
            Keys("-S");
            Hidden();
            // With the HUD turned off, Equal steps Shadows by 1; the new value is seen through the
            // link while the HUD stays hidden.
            Tick("chkEnableHUD");
            Keys("+S", "Equal");
            WaitFor(() => SpeedKeys.lr_Params.lastParam == "Shadows" && SpeedKeys.lr_Params.lastValue == (value + 1).ToString(CultureInfo.InvariantCulture));
            OnLoop(() => Assert.False(Hud.IsVisible));
            Keys("-S");
            // Turned back on, the HUD shows the value plus 1.
            Tick("chkEnableHUD");
            Keys("+S");
            Shown("Shadows", value + 1);
            Keys("-S");
        }

        [Fact]
        public void AutoHideHUDOffLeavesTheHUDUpUntilTheNextSpeedKey()
        {
            Tick("chkAutoHideHUD");
            Keys("+S");
            var value = Shown("Shadows");
            Keys("-S");
            // Released, the HUD must still be fully visible 200 ms later.
            Thread.Sleep(200);
            OnLoop(() => Assert.True(Hud.IsVisible && Hud.AlphaValue == 1));
            // The next speed key takes over the HUD; with auto-hide back on, releasing E hides it.
            Keys("+E");
            Shown("Exposure");
            Tick("chkAutoHideHUD");
            Keys("-E");
            Hidden();
        }

        [Fact]
        public void HUDComesUpMovedByTheNudgeAndOnThePointersScreenWhenItFollows()
        {
            var nudge = Get<NSStepper>(Page(), "upDownHUDNudge");
            // Sets the stepper to a number of increments and clicks it so the page takes the
            // value.
            void Nudge(int steps) => OnLoop(() => { nudge.DoubleValue = steps * nudge.Increment; nudge.PerformClick(null); });
            // Where the HUD comes up for a speed key pressed with the pointer at x.
            CGPoint At(double x)
            {
                Mouse(CGEventType.MouseMoved, x);
                Keys("+H");
                Shown("Highlights");
                var at = CGPoint.Empty;
                OnLoop(() => at = Hud.Frame.Location);
                Keys("-H");
                Hidden();
                return at;
            }

            // Two screens 1440 and 1280 wide; the assert below puts the second one 1440 points to
            // the right, so x 100 is on the first screen and 1500 on the second.
            Environment.SetEnvironmentVariable("MACBINDINGS_SCREEN", "1440x900,1280x900");
            try
            {
                Nudge(0);
                var place = At(100);
                // Without following, the HUD comes up in the same place wherever the pointer is;
                // with it, the HUD moves 1440 to the right onto the pointer's screen.
                Assert.Equal(place, At(1500));
                Tick("chkHUDFollowActiveScreen");
                Assert.Equal(new CGPoint(place.X + 1440, place.Y), At(1500));
                Tick("chkHUDFollowActiveScreen");
                // The stepper is the left nudge.
                Nudge(2);
                // Two steps move the HUD left by twice the increment.
                Assert.Equal(new CGPoint(place.X - 2 * nudge.Increment, place.Y), At(100));
                Nudge(0);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MACBINDINGS_SCREEN", null);
            }
        }

        [Fact]
        public void FlipShiftHotkeysSwapsTheSmallAndTheLargeStep()
        {
            Tick("chkFlipShiftHotkeys");
            Keys("+W");
            var value = Shown("Whites");
            Keys("Equal");
            // With the flip on, Equal steps Whites by 5 and Shift+Equal by 1; flipped back, the
            // steps are the other way round.
            Shown("Whites", value += 5);
            Keys(CGEventFlags.Shift, "Equal");
            Shown("Whites", value += 1);
            Tick("chkFlipShiftHotkeys");
            Keys("Equal");
            Shown("Whites", value += 1);
            Keys(CGEventFlags.Shift, "Equal");
            Shown("Whites", value += 5);
            Keys("-W");
        }

        [Fact]
        public void MouseDownForDragOffStepsWithoutTheButton()
        {
            Mouse(CGEventType.MouseMoved, 200);
            Keys("+H");
            var value = Shown("Highlights");
            Tick("chkMouseDownForDrag");
            // Points of movement per step: the sensitivity value, at least 1.
            int points = Math.Max(1, SpeedKeys.SensitivitySliderValue);
            // With the box ticked off, a move of two steps' worth with no button steps Highlights
            // up by 2.
            Mouse(CGEventType.MouseMoved, 200 + 2 * points);
            Shown("Highlights", value += 2);
            // Ticked again: a move without the button does nothing, the drag after it steps down 3.
            Tick("chkMouseDownForDrag");
            // Ticked on again, a move without the button changes nothing, and the drag from 4
            // steps' worth back to 1 steps down 3; value already holds the +2, so the HUD must
            // show value minus 3.
            Mouse(CGEventType.MouseMoved, 200 + 4 * points);
            Mouse(CGEventType.LeftMouseDown, 200 + 4 * points);
            Mouse(CGEventType.LeftMouseDragged, 200 + points);
            Mouse(CGEventType.LeftMouseUp, 200 + points);
            Shown("Highlights", value - 3);
            Keys("-H");
        }

        [Fact]
        public void DoubleClickAndMiddleClickPutTheHeldKeysParameterBackToTheEditorsDefault()
        {
            Tick("chkLeftDoubleClickReset");
            Tick("chkMiddleMouseClickReset");
            Keys("+C");
            MiddleClick(100);
            // A middle-click puts Contrast at 0, the editor's default here; Equal makes it 1, and
            // a double-click puts it back at 0.
            Shown("Contrast", 0);
            Keys("Equal");
            Shown("Contrast", 1);
            DoubleClick(100);
            Shown("Contrast", 0);
            // With both boxes off, clicks leave the value alone: it stays 1 and becomes 2 after
            // the next Equal.
            Tick("chkLeftDoubleClickReset");
            Tick("chkMiddleMouseClickReset");
            Keys("Equal");
            Shown("Contrast", 1);
            DoubleClick(100);
            MiddleClick(100);
            Keys("Equal");
            Shown("Contrast", 2);
            Keys("-C");
        }

        [Fact]
        public void ResetButtonsPutTheHUDAndTheSpeedMenuBackAtTheirDefaultPlace()
        {
            var page = Page();
            var speedMenu = LrSuperKeysApp.speedMenu.Window;
            OnLoop(() =>
            {
                // Both windows are moved away from their places first.
                Hud.SetFrameOrigin(new CGPoint(50, 60));
                speedMenu.SetFrame(new CGRect(420, 310, 500, 600), false);
                Get<NSButton>(page, "btnResetHUDPosition").PerformClick(null);
                Get<NSButton>(page, "btnResetSpeedMenuPosition").PerformClick(null);
                // The top left of the 1440x900 main screen below its menu bar; the panel centred at 320x480.
                Assert.Equal(new CGPoint(0, 816), Hud.Frame.Location);
                Assert.Equal(new CGRect(560, 264, 320, 480), speedMenu.Frame);
            });
            // A new UserSettings reads what the reset saved: positions as x,y and the size as
            // width,height.
            var saved = new UserSettings();
            Assert.Equal(new object[] { "0,816", "560,264", "320,480" }, new[] { Prefs.HUDPosition, Prefs.SpeedMenuPosition, Prefs.SpeedMenuSize }.Select(k => saved.GetSetting(k, "")));
        }
    }

    // The preferences that act when the app starts: each run below is a start in this process.
    [Collection("Console")]
    public class PreferencesAtStartTests
    {
        // Same data folder as the shell tests (Globals reads it once).
        static PreferencesAtStartTests() => RuntimeHelpers.RunClassConstructor(typeof(LrSuperKeysShellTests).TypeHandle);

        /// <summary>
        /// Reads the main window's visibility on the loop.
        /// </summary>
        static bool MainWindowUp()
        {
            bool up = false;
            OnLoop(() => up = ((MainUI)Globals.mainUI).View.Window.IsVisible);
            return up;
        }

        [Fact]
        public void MinimizeOnStartKeepsTheMainWindowDownUntilConfigure()
        {
            // The first run ticks the box; the second start keeps the window down until Configure
            // is clicked, then unticks the box, so the third start shows the window.
            RunApp(() => PreferenceEffectsTests.Tick("chkMinimizeOnStart"));
            RunApp(() =>
            {
                Assert.False(MainWindowUp());
                Click("Configure LrSpeedKeys");
                Assert.True(MainWindowUp());
                PreferenceEffectsTests.Tick("chkMinimizeOnStart");
            });
            RunApp(() => Assert.True(MainWindowUp()));
        }

        [Fact]
        public void ShowLrSKReadyHasTheHUDSayReadyAtLinkUpAndFade()
        {
            // Each EngineApp is a start linked to a plug-in server. The first ticks the box, the
            // second must show the ready text and then hide it before unticking the box, and the
            // third must not show it.
            using (new EngineApp())
                PreferenceEffectsTests.Tick("chkShowLrSKReady");
            var hud = (HUDWindow)LrSuperKeysApp.hud.Window;
            using (new EngineApp())
            {
                WaitFor(() => { bool up = false; OnLoop(() => up = hud.IsVisible && hud.ParameterLabel.StringValue == "LrSpeedKeys ready"); return up; });
                WaitFor(() => { bool gone = false; OnLoop(() => gone = !hud.IsVisible); return gone; });
                PreferenceEffectsTests.Tick("chkShowLrSKReady");
            }
            using (new EngineApp())
                OnLoop(() => Assert.False(hud.IsVisible));
        }

        [Fact]
        public void SavedUpdateRateAndDragSensitivityRunTheEngineFromTheStart()
        {
            // 100 sends each step on its own, 50 gathers them; a drag of 12 points steps once per
            // sensitivity's points. The preferences page is never opened.
            foreach (var (rate, points) in new[] { (100.0, 2), (50.0, 4) })
            {
                // Saved straight into the settings before the start, so the engine reads them at
                // start without the page.
                Globals.userSettings.SetSetting(Prefs.UpdateLrRate, rate);
                Globals.userSettings.SetSetting(Prefs.DragSensitivity, (double)points);
                using var app = new EngineApp();
                PreferenceEffectsTests.Mouse(CGEventType.MouseMoved, 100);
                Keys("+H");
                PreferenceEffectsTests.Mouse(CGEventType.LeftMouseDown, 100);
                PreferenceEffectsTests.Mouse(CGEventType.LeftMouseDragged, 112);
                PreferenceEffectsTests.Mouse(CGEventType.LeftMouseUp, 112);
                Keys("-H");
                string[] sent = null;
                // Sums the Highlights amounts sent, leaving out zero steps, until they total 12 /
                // points: 6 steps at a sensitivity of 2, 3 steps at 4.
                WaitFor(() => (sent = app.Plugin.Received.Where(r => r.StartsWith("LrCAction:Highlights,") && r != "LrCAction:Highlights,0").ToArray())
                    .Sum(r => decimal.Parse(r.Split(',')[1], CultureInfo.InvariantCulture)) == 12 / points);
                // At rate 100 each step is a message of its own, so 6 messages; at 50 fewer
                // messages carry the same total.
                Assert.True(rate == 100 ? sent.Length == 12 / points : sent.Length < 12 / points, string.Join(" ", sent));
            }
        }
    }
}
