using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using LrSuperKeys;
using Xunit;
using static Program.Tests.LrSuperKeysShellTests;

namespace Program.Tests
{
    // The speed keys, action keys and HUD of 003, linked to the plug-in stand-in (PluginLinkTests'
    // app), with keys and the wheel posted as machine events (CGEvent.Post) to the taps the app made.
    [Collection("Console")]
    public class SpeedKeysEngineTests : IClassFixture<SpeedKeysEngineTests.EngineApp>, IDisposable
    {
        // The hooks' and the link's events are static: an engine of an earlier app run in this
        // process would answer too, so only this run's engine stays subscribed.
        public class EngineApp : PluginLinkTests.App, IDisposable
        {
            readonly bool detached = DetachEngines();

            public EngineApp() => WaitFor(() => ((MainUI)Globals.mainUI)?.speedKeys != null && SpeedKeys.lr_Params.FStopValues != "");

            void IDisposable.Dispose()
            {
                Dispose();
                DetachEngines();
            }

            static bool DetachEngines()
            {
                foreach (var type in new[] { typeof(KeyboardHook), typeof(MouseHook), typeof(lrSocketRX) })
                    foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        if (field.GetValue(null) is Delegate handlers)
                            field.SetValue(null, handlers.GetInvocationList().Where(h => h.Target is not SpeedKeys).Aggregate((Delegate)null, Delegate.Combine));
                return true;
            }
        }

        readonly EngineApp app;
        // Key events that got past the app's taps, and every message the plug-in sent.
        readonly List<(CGEventType type, NSKey key, CGEventFlags flags)> seen = new List<(CGEventType, NSKey, CGEventFlags)>();
        readonly List<string> answers = new List<string>();

        public SpeedKeysEngineTests(EngineApp app)
        {
            this.app = app;
            lrSocketRX.CommandReceived += Answered;
            OnLoop(() =>
            {
                var tap = CGEvent.CreateTap(CGEventTapLocation.AnnotatedSession, CGEventTapPlacement.TailAppend, CGEventTapOptions.ListenOnly,
                    CGEventMask.KeyDown | CGEventMask.KeyUp, (proxy, type, eventRef, info) =>
                    {
                        var e = new CGEvent(eventRef);
                        seen.Add((type, (NSKey)e.GetLongValueField(CGEventField.KeyboardEventKeycode), e.Flags));
                        return eventRef;
                    }, IntPtr.Zero);
                CFRunLoop.Main.AddSource(tap.CreateRunLoopSource(), CFRunLoop.ModeCommon);
            });
        }

        void Answered(string msg)
        {
            lock (answers)
                answers.Add(msg);
        }

        public void Dispose() => lrSocketRX.CommandReceived -= Answered;

        // Posts key downs and ups ("+" prefix: down only, "-": up only); returns once the taps saw them.
        internal static void Keys(CGEventFlags flags, params string[] keys)
        {
            foreach (var k in keys)
            {
                var key = Enum.Parse<NSKey>(k.TrimStart('+', '-'));
                if (k[0] != '-')
                    CGEvent.Post(new CGEvent(null, (ushort)key, true) { Flags = flags }, CGEventTapLocation.HID);
                if (k[0] != '+')
                    CGEvent.Post(new CGEvent(null, (ushort)key, false) { Flags = flags }, CGEventTapLocation.HID);
            }
            OnLoop(() => { });
        }

        internal static void Keys(params string[] keys) => Keys(0, keys);

        static void ClickMenu(string title) => OnLoop(() =>
        {
            var menu = ((NSStatusItem)typeof(AppDelegate).GetField("statusBarItem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Menu;
            menu.PerformActionForItem(menu.IndexOf(menu.ItemWithTitle(title)));
        });

        // The values the plug-in answered for a parameter, once there are this many.
        decimal[] Values(string param, int count)
        {
            decimal[] values = null;
            WaitFor(() =>
            {
                lock (answers)
                    values = answers.Where(a => a.StartsWith("ParamValue:" + param + ":"))
                        .Select(a => decimal.Parse(a.Split(':')[2], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                return values.Length >= count;
            });
            return values;
        }

        int Sent(string param) => app.Plugin.Received.Count(r => r.StartsWith("LrCAction:" + param + ",") && r != "LrCAction:" + param + ",0");

        [Fact]
        public void HeldSpeedKeyStepsItsParameterWithIncreaseShiftDecreaseAndWheel()
        {
            SpeedKeys.UpdateUpdateLrRate(Globals.SendInterval + 2);
            Keys("+C", "Equal");
            Keys(CGEventFlags.Shift, "Equal");
            Keys("Minus");
            var wheel = new CGEvent(null, CGEventType.ScrollWheel, new CGPoint(5, 5), CGMouseButton.Left);
            wheel.SetLongValueField(CGEventField.ScrollWheelEventDeltaAxis1, 1);
            CGEvent.Post(wheel, CGEventTapLocation.HID);
            Keys("-C");

            // First the value at key down, then one answer per step.
            var values = Values("Contrast", 5);
            Assert.Equal(new[] { 1m, 5m, -1m, 1m }, values.Skip(1).Select((v, i) => v - values[i]));
            Assert.Empty(seen);
        }

        [Fact]
        public void UpdateRateAboveSendIntervalSumsStepsAndTheTopStopSendsEachStep()
        {
            SpeedKeys.UpdateUpdateLrRate(Globals.SendInterval + 1);
            Keys("+H", "Equal", "Equal", "Equal", "-H");
            WaitFor(() => { var v = Values("Highlights", 2); return v[^1] == v[0] + 3; });
            Assert.True(Sent("Highlights") < 3);

            SpeedKeys.UpdateUpdateLrRate(Globals.SendInterval + 2);
            int before = Sent("Highlights");
            Keys("+H", "Equal", "Equal", "-H");
            WaitFor(() => Sent("Highlights") == before + 2);
        }

        [Fact]
        public void HudShowsTheAnsweredValueAndFadesAfterRelease()
        {
            var hud = (HUDWindow)LrSuperKeysApp.hud.Window;
            Keys("+S", "Equal");
            var value = Values("Shadows", 2)[1].ToString(System.Globalization.CultureInfo.InvariantCulture);
            WaitFor(() => { bool shown = false; OnLoop(() => shown = hud.IsVisible && hud.ParameterLabel.StringValue == "Shadows" && hud.ParamValueLabel.StringValue == value); return shown; });
            Keys("-S");
            WaitFor(() => { bool gone = false; OnLoop(() => gone = !hud.IsVisible && hud.AlphaValue == 0); return gone; });

            // Held again, unchanged: the plug-in's repeated answer is dropped, the HUD still comes up.
            Keys("+S");
            WaitFor(() => { bool shown = false; OnLoop(() => shown = hud.IsVisible && hud.ParamValueLabel.StringValue == value); return shown; });
            Keys("-S");
        }

        [Fact]
        public void ActionKeysFireShortcutPresetAndFunction()
        {
            ActionClass.Add(new LrSuperKeys.Action { ActionKey = "K", ModifierKey = ModifierKeyTypes.Command, Type = ActionType.KeyboardShortCut, IsEnabled = true,
                keyboardShortCut = new KeyboardShortCut { MacCommand = "z shift" } });
            ActionClass.Add(new LrSuperKeys.Action { ActionKey = "P", ModifierKey = ModifierKeyTypes.ActionKey, Type = ActionType.DevelopPreset, IsEnabled = true,
                developPreset = new DevelopPreset { ID = "9A1C2F30-0002" } });
            ActionClass.Add(new LrSuperKeys.Action { ActionKey = "J", ModifierKey = ModifierKeyTypes.Option, Type = ActionType.LrFunction, IsEnabled = true,
                lrFunction = new LrFunction { FunctionCommandString = "AutoSyncEnabled,true" } });

            Keys(CGEventFlags.Command, "K");
            OnLoop(() => { });
            Assert.Equal(new[] { (CGEventType.KeyDown, NSKey.Z, CGEventFlags.Shift), (CGEventType.KeyUp, NSKey.Z, CGEventFlags.Shift) }, seen);
            Keys("+Grave", "P", "-Grave");
            Keys(CGEventFlags.Alternate, "J");
            WaitFor(() => app.Plugin.Setting("AutoSyncEnabled") == "true");
            Assert.Contains("DevelopPreset:9A1C2F30-0002", app.Plugin.Received);
            Assert.Equal(2, seen.Count);
            Values("Vibrance", 1); // the preset's last answer is in, not left for the next test
            File.Delete(Globals.ShortCutsXMLFile);
            ActionClass.LoadShortcuts();
        }

        [Fact]
        public void DisabledSpeedKeysLetKeysPassUntouched()
        {
            ClickMenu("Disable Lr SpeedKeys");
            try
            {
                Keys("+W", "Equal", "-W");
            }
            finally
            {
                ClickMenu("Enable Lr SpeedKeys");
            }
            Assert.Equal(new[] { NSKey.W, NSKey.Equal, NSKey.Equal, NSKey.W }, seen.Select(s => s.key));
            Assert.DoesNotContain(app.Plugin.Received, r => r.StartsWith("LrCAction:Whites"));
        }

        [Fact]
        public void ChangedBindingsAreSavedAndLoadBack()
        {
            SpeedKeys.lr_Params.UpdateIncreaseKey("Dehaze", "RightBracket");
            SpeedKeys.lr_Params.UpdateField("Dehaze", "DeltaChange", "2.5");
            new LrCommands().LoadSuperKeys();
            var dehaze = LrCommands.SuperKeys.Single(k => k.Param == "Dehaze");
            Assert.Equal(("RightBracket", 2.5m), (dehaze.IncreaseKey, dehaze.DeltaChange));
            LrSuperKeysApp.sharedMenuBarManager.ResetSpeedKeySettings();
        }

        [Fact]
        public void FreeEditionBindsNoSixthSpeedKey()
        {
            Assert.Equal(5, LrCommands.SuperKeys.Count(k => k.superKey != ""));
            SpeedKeys.lr_Params.UpdateSpeedKey("Clarity", "K");
            Assert.Equal("", LrCommands.SuperKeys.Single(k => k.Param == "Clarity").superKey);
            // Unbound, K goes to the editor.
            Keys("K");
            Assert.Equal(2, seen.Count);
        }
    }
}
