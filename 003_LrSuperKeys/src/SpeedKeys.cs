/*
 * Drives the running helper. It listens to global keyboard and mouse hooks and turns a held speed
 * key, together with the wheel, a mouse drag, arrow keys or increase and decrease keys, into
 * parameter changes sent to the Lightroom plug-in. Changes go out at once, or are summed under
 * sendLock and flushed by a timer, by a switch to another parameter, by key release or by a reset.
 * Replies arriving on the receive socket update lr_Params, the preset lists and the HUD. All state
 * is static and shared between hook callbacks, socket callbacks and the timer thread.
 */
using System;
using CoreGraphics;
using Newtonsoft.Json;
using AppKit;
using System.Timers;
using static LrSuperKeys.ActionClass;
using Lightroom = LrSuperKeys.lrSocketTX;

namespace LrSuperKeys
{
    public class SpeedKeys
    {
        /// <summary>
        /// Order matters here. lr_Params must exist before a connection callback reads FStopValues.
        /// sendTimer must exist before UpdateUpdateLrRate, or that call returns early.
        /// </summary>
        public SpeedKeys()
        {
            lr_Params = new LrCommands();
            lr_Params.LoadSuperKeys();
            // UpdateLrRate is still 0 here, so the first interval is Math.Max(70, 0) = 70 ms; the
            // rate applied next replaces it. A new System.Timers.Timer starts disabled.
            sendTimer = new System.Timers.Timer(Math.Max(70, UpdateLrRate));
            // Elapsed runs on a thread-pool thread, which is why the buffer is only touched under
            // sendLock.
            sendTimer.Elapsed += sendTimer_Elapsed;
            // The saved update rate and drag sensitivity apply from the start.
            UpdateUpdateLrRate((int)LrSuperKeysApp.sharedMenuBarManager.GetUpdateLrRate());
            UpdateDragSensitivity((int)LrSuperKeysApp.sharedMenuBarManager.GetPrefDragSensitivity());

            lrSocketRX.CommandReceived += SocketRXreceivedCmd;
            lrSocketRX.ConnectionEstablished += SocketRXConnected;

            CreateKeyboardEvents();
            CreateMouseEvents();
            // A file that can't be read leaves no action keys; the shortcuts page reports it.
            AppActions.ReadActionsFile();
        }

        public static int txPort;
        public static int rxPort;

        /// <summary>
        /// The last received message text; an identical next message is ignored.
        /// </summary>
        static string prevRxMsg;
        static string rxCommand;
        public static LrCommands lr_Params;

        public static ActionClass action;
        public static bool LRSKEnabled = true;
        /// <summary>
        /// Set on speed-key down and cleared on up; it gates the wheel, drag, reset and HUD paths.
        /// </summary>
        public static bool SuperKeyDown;
        public static bool SuperMenuKeyDown;
        public static bool bShortcutKeyDown;
        public static System.Timers.Timer sendTimer;
        /// <summary>
        /// The sum of steps gathered for sendBufferParam while the timer runs; guarded by sendLock.
        /// </summary>
        static decimal sendBufferValue;
        static string sendBufferParam;
        public static int UpdateLrRate;
        public static int MaxSensitivity;
        static int _sensitivitySliderValue;
        public static bool OkToSendSliderUpdate;

        public static MouseHook mHook;
        public static KeyboardHook kbHook;

        public static bool ActionSpeedKeyDown
        {
            set
            {
            }
        }

        #region LR Connection Methods

        /// <summary>
        /// Runs when the receive side connects. It first opens the sending side, then announces
        /// readiness only if that succeeded.
        /// </summary>
        void SocketRXConnected()
        {
            Lightroom.SocketTX_Connect();
            if (!Lightroom.bLightroom_Connected)
                return;

            if (LrSuperKeysApp.sharedMenuBarManager.Setting_ShowLrSKReady)
                AppHelper.RunOnUIThread(ShowReadyOnHUD);
            SendAppReadyToLrC();
        }

        public static void SendAppReadyToLrC()
        {
            Lightroom.SocketTX_Connect();
            if (!Lightroom.bLightroom_Connected)
                return;

            Lightroom.SocketTX_writeStringToSocket("AppReady");

            // FStopValues stays empty until an AppSettings reply arrives, so settings are
            // requested again on each announcement until one does.
            if (lr_Params.FStopValues == "")
            {
                Lightroom.SocketTX_writeStringToSocket("RequestAppSettings");
            }

            // The timer runs while the update rate is below its top stop (SendInterval + 2, the rule
            // of UpdateUpdateLrRate); at the top stop each value goes out directly. Either switch
            // clears any pending buffered value so stale data is not sent.
            if ((SpeedKeys.UpdateLrRate >= Globals.SendInterval + 2) && sendTimer.Enabled)
            {
                sendBufferValue = 0;
                sendBufferParam = "";
                sendTimer.Stop();
            }
            else if ((SpeedKeys.UpdateLrRate < Globals.SendInterval + 2) && !sendTimer.Enabled)
            {
                sendBufferValue = 0;
                sendBufferParam = "";
                sendTimer.Start();
            }
        }
        #endregion


        #region DragSlider methods
        public static int SensitivitySliderValue
        {
            get { return _sensitivitySliderValue; }
        }

        /// <summary>
        /// The slider value goes through the Sensitivity setter, which stores 0 as 1 so drag steps
        /// never divide by zero.
        /// </summary>
        public static void UpdateDragSensitivity(int sliderValue)
        {
            SpeedKeys.Sensitivity = sliderValue;
        }

        public static int Sensitivity
        {
            set
            {
                if (value == 0)
                    _sensitivitySliderValue = 1;
                else
                    _sensitivitySliderValue = value;               
            }
        }

        /// <summary>
        /// For example, a slider value of 50 below the top stop gives a 70 ms interval, because of
        /// the 70 ms floor. A value gathered before a stop stays buffered until SendBuffer next
        /// runs, for example when the speed key is released.
        /// </summary>
        public static void UpdateUpdateLrRate(int sliderValue)
        {
            SpeedKeys.UpdateLrRate = sliderValue;
            // Before the engine starts there is no timer; it starts from UpdateLrRate.
            if (sendTimer == null)
                return;

            // A slider at SendInterval + 2 (the top stop) or above turns timed sending off; any
            // other value restarts the timer.
            if (sliderValue >= (Globals.SendInterval + 2))
            {
                sendTimer.Stop();
            }
            else
            {
                sendTimer.Interval = Math.Max(70, UpdateLrRate);
                sendTimer.Start();
            }    
        }

        /// <summary>
        /// Only acts while the selector panel is visible. It first hides every option, then toggles
        /// the one for the zone; zone n selects the option whose value is n + 1.
        /// </summary>
        static void UpdateHSLSelectorbyScreenZone(int zone)
        {
            // IF HSLSelector is Enabled
            if (!AppDelegate.pnlHSLSelector.Hidden)
            {
                ToggleHSLSelector(Globals.HSLoptions.HIDDEN);
                ToggleHSLSelector((Globals.HSLoptions)zone + 1);
            }
        }

        public static void ScreenZones_ActiveScreenChanged()
        {
        }

        /// <summary>
        /// Subviews are matched by Identifier, which must be the option's integer value as text.
        /// </summary>
        public static void ToggleHSLSelector(Globals.HSLoptions HSLOption)
        {
            foreach (var subview in AppDelegate.pnlHSLSelector.Subviews)
            {
                try
                {
                    if (((HSLOption == Globals.HSLoptions.HIDDEN) || (subview.Identifier == ((int)HSLOption).ToString())))
                    {
                        // HIDDEN hides every subview; an option flips its own visibility, so
                        // calling twice with the same option restores the previous state.
                        subview.Hidden = HSLOption == Globals.HSLoptions.HIDDEN || !subview.Hidden;
                    }
                }
                catch
                {
                }
            }

            // A positive option shows the panel itself, but only once a screen zone has been
            // recorded.
            if (((int)HSLOption > 0) && ScreenZones.PreviousScreenZone != -1)
            {
                AppDelegate.pnlHSLSelector.Hidden = false;
            }
        }
        #endregion


        #region Key Send/Receving Methods

        /// <summary>
        /// Guards sendBufferValue and sendBufferParam between the hook callbacks and the timer
        /// thread.
        /// </summary>
        static readonly object sendLock = new object();
        /// <summary>
        /// The x position from which the current drag is measured; it is reset on left mouse down
        /// and on speed-key down.
        /// </summary>
        static nfloat dragX;

        /// <summary>
        /// "+" raises, "-" lowers the key's parameter by its step; with shift by its large step (the
        /// other way round when the preferences flip the shift hotkeys).
        /// </summary>
        public static void SendLrCommand(NSKey SuperKey, string lrCommandOption)
     {
            // A key with no speed-key entry, including the case where no speed key is current, is
            // ignored.
            int index = LrCommands.SuperKeys.FindIndex(k => KeyboardHook.IsKey(k.superKey, SuperKey));
            if (index < 0)
                return;
            var speedKey = LrCommands.SuperKeys[index];
            // Shift and the flip setting combine as an exclusive or. With DeltaChange 1 and
            // DeltaChangeLarge 5, holding shift without the flip gives 5, and "-" turns it into
            // -5.
            decimal delta = KeyboardHook.ShiftKeyDown != LrSuperKeysApp.sharedMenuBarManager.Setting_FlipShiftHotkeys ? speedKey.DeltaChangeLarge : speedKey.DeltaChange;
            if (lrCommandOption == "-")
                delta = -delta;

            lock (sendLock)
            {
                // While the send timer runs the steps are summed; another parameter first sends
                // what the previous one gathered.
                if (sendTimer.Enabled)
                {
                    // For example, three "+1" steps on one parameter sum to 3. A step on another
                    // parameter sends that 3 first and then starts a new sum. An empty or unset
                    // buffer parameter holds 0, so nothing is sent for it.
                    if (sendBufferParam != speedKey.Param)
                    {
                        SendBuffer();
                        sendBufferParam = speedKey.Param;
                    }
                    sendBufferValue += delta;
                }
                else
                    SendChange(speedKey.Param, delta);
            }
        }

        static void SendChange(string param, decimal delta)
        {
            // The invariant culture keeps the decimal point as '.', so a step of -0.5 goes out as
            // "<param>,-0.5".
            LrCAccess.RunFunctionCommand(Constants.LrCAction, param + "," + delta.ToString(System.Globalization.CultureInfo.InvariantCulture), "");
        }

        /// <summary>
        /// Sends a gathered non-zero change and clears it; the caller holds sendLock.
        /// </summary>
        static void SendBuffer()
        {
            // A sum that cancels out, such as +1 then -1, is not sent at all.
            if (sendBufferValue != 0)
                SendChange(sendBufferParam, sendBufferValue);
            sendBufferValue = 0;
        }

         /// <summary>
         /// Each tick flushes whatever was gathered since the last tick.
         /// </summary>
         void sendTimer_Elapsed(Object sender, ElapsedEventArgs e)
         {
            lock (sendLock)
                SendBuffer();
         }

        /// <summary>
        /// The plug-in answered a value (ParamValue): the HUD shows it while its speed key is held,
        /// unless the preferences turn the HUD off.
        /// </summary>
        public static void ShowParamOnHUD()
        {
            AppHelper.RunOnUIThread(() =>
            {
                var speedKey = LrCommands.SuperKeys.Find(k => KeyboardHook.IsKey(k.superKey, KeyboardHook.CurrentSuperKey));
                // Shown only while a speed key is held, the answer is for that key's parameter,
                // and the HUD is enabled.
                if (!SuperKeyDown || speedKey.Param != lr_Params.lastParam || !LrSuperKeysApp.sharedMenuBarManager.Setting_EnableHUD)
                    return;
                var hud = (HUDWindow)MainUI.HUD.Window;
                hud.UpdateHUD(speedKey.Param, speedKey.Description, lr_Params.lastValue, speedKey.HUDcolor.CGColor, lr_Params.minValue, lr_Params.maxValue);
                // Placed at the mouse position saved when the speed key went down.
                hud.ShowAtPlace(DockSpeed.Instance.LrScreenHUDMouse);
            });
        }

        /// <summary>
        /// The link is made: the HUD says the helper is ready for a while, then fades.
        /// </summary>
        static void ShowReadyOnHUD()
        {
            // Uses the app's HUD directly, so it works before MainUI.HUD is set on the first
            // speed-key press.
            var hud = (HUDWindow)LrSuperKeysApp.hud.Window;
            hud.ParameterLabel.StringValue = "LrSpeedKeys ready";
            hud.ParamValueLabel.StringValue = "";
            hud.ShowAtPlace(NSEvent.CurrentMouseLocation);
            hud.DisplayAndFadeOut();
        }



        #endregion


        #region mHook (Mouse) Methods

         /// <summary>
         /// Subscribes the handlers to the static hook events, then installs the hooks.
         /// </summary>
         void CreateMouseEvents()
        {
            mHook = new MouseHook();
            MouseHook.Mouse_Wheel += mHook_Mouse_Wheel;
            MouseHook.Mouse_Move += mHook_Mouse_Move;
            MouseHook.Mouse_Left_Down += mHook_Mouse_Left_Down;
            MouseHook.Mouse_Back_Down += mHook_Mouse_Back_Down;
            MouseHook.Mouse_Forward_Down += mHook_Mouse_Forward_Down;
            MouseHook.Mouse_Middle_Up += mHook_Mouse_Middle_Up;
            MouseHook.Mouse_Left_DoubleClick += mHook_Mouse_Left_DoubleClick;
            mHook.CreateMouseHooks();
        }

        void mHook_Mouse_Wheel(CGPoint ptLocat, Wheel_Direction direction)
        {
            if (!SuperKeyDown)
                return;
            // The invert setting flips the direction: wheel-up with invert on gives "-".
            bool up = (direction == Wheel_Direction.WheelUp) != LrSuperKeysApp.sharedMenuBarManager.Setting_InvertMouseWheel;
            SendLrCommand(KeyboardHook.CurrentSuperKey, up ? "+" : "-");
        }

        void mHook_Mouse_Middle_Up(CGPoint ptLocat)
        {
            if (LrSuperKeysApp.sharedMenuBarManager.Setting_MiddleMouseClickReset)
                ResetParam();
        }

        /// <summary>
        /// The held speed key's parameter goes back to the editor's default, after what was
        /// gathered is sent.
        /// </summary>
        static void ResetParam()
        {
            // Outside a held speed key there is no current parameter, so nothing is reset.
            if (!SuperKeyDown)
                return;
            // Flushed first so buffered steps are not sent after the reset and move the value off
            // its default.
            lock (sendLock)
                SendBuffer();
            LrCAccess.RunFunctionCommand(Constants.LrCReset, LrCommands.SuperKeys.Find(k => KeyboardHook.IsKey(k.superKey, KeyboardHook.CurrentSuperKey)).Param, "");
        }

        // The mouse's back and forward buttons go to the previous and next photo.
        void mHook_Mouse_Forward_Down(CGPoint ptLocat)
        {
            if (LrSuperKeysApp.sharedMenuBarManager.Setting_MouseBackForwardNav)
                Globals.SendShortcutToLr("rightarrow");
        }

         void mHook_Mouse_Back_Down(CGPoint ptLocat)
        {
            if (LrSuperKeysApp.sharedMenuBarManager.Setting_MouseBackForwardNav)
                Globals.SendShortcutToLr("leftarrow");
        }

         static void mHook_Mouse_Move(CGPoint ptLocat)
         {
            // The position is cast to an integer before dividing. With ZoneWidth 360, x = 800
            // gives zone 2, and a zero width maps everything to zone 0.
            int zone = ScreenZones.ZoneWidth == 0 ? 0 : (int)ptLocat.X / ScreenZones.ZoneWidth;
            // Only a change of zone updates the selector, so moves within one zone cost nothing
            // here.
            if (zone != ScreenZones.PreviousScreenZone)
            {
                ScreenZones.PreviousScreenZone = zone;
                // The HSL selector panel is not built yet (its HSL views stay out of the build).
                if (AppDelegate.pnlHSLSelector != null)
                    UpdateHSLSelectorbyScreenZone(zone);
            }

            // A drag while a speed key is held steps its parameter once per SensitivitySliderValue
            // points; without the left button too when the preferences say so.
            if (SuperKeyDown && (MouseHook.IsLeftButtonDown || !LrSuperKeysApp.sharedMenuBarManager.Setting_MouseDownForDrag))
            {
                int sensitivity = Math.Max(1, SensitivitySliderValue);
                // Truncates toward zero. With sensitivity 10, dragX 100 and x 137, there are 3
                // steps, so three "+" are sent and dragX becomes 130. The 7-point remainder
                // carries into the next move, and a move back to 125 gives 0 steps.
                int steps = (int)((ptLocat.X - dragX) / sensitivity);
                for (int i = 0; i < Math.Abs(steps); i++)
                    SendLrCommand(KeyboardHook.CurrentSuperKey, steps > 0 ? "+" : "-");
                dragX += steps * sensitivity;
            }
         }

        void mHook_Mouse_Left_Up(CGPoint ptLocat)
        {
        }

        void mHook_Mouse_Left_Down(CGPoint ptLocat)
        {
            // A new press starts the drag from the press point, so movement before it is not
            // counted.
            dragX = ptLocat.X;
        }

        void mHook_Mouse_Left_DoubleClick(CGPoint ptLocat)
        {
            if (LrSuperKeysApp.sharedMenuBarManager.Setting_LeftDoubleClickReset)
                ResetParam();
        }
        #endregion

        #region kHook (Keyboard) Methods

         /// <summary>
         /// Subscribes to the static keyboard events before installing the hook.
         /// </summary>
         void CreateKeyboardEvents()
        {
            KeyboardHook.SpeedKeyDown += kHook_SpeedKeyDown;
            KeyboardHook.SpeedKeyUp += kHook_SpeedKeyUp;
            KeyboardHook.IncreaseKey += KeyboardHook_IncreaseKey;
            KeyboardHook.DecreaseKey += KeyboardHook_DecreaseKey;
            KeyboardHook.ActionActivated += KeyboardHook_ActionActivated;
            KeyboardHook.UpArrow += kHook_UpArrow;
            KeyboardHook.DownArrow += kHook_DownArrow;
            KeyboardHook.LeftArrow += kHook_LeftArrow;
            KeyboardHook.RightArrow += kHook_RightArrow;
            KeyboardHook.CreateKeyboardHook();
        }

         void KeyboardHook_ActionActivated(NSKey Key, ModifierKeyTypes modifierKey)
        {
            // An unbound or disabled key gives null, which matches no case, so nothing is sent.
            var action = ActionClass.Find(Key, modifierKey);
            switch (action?.Type)
            {
                case ActionType.KeyboardShortCut:
                    Globals.SendShortcutToLr(action.keyboardShortCut.MacCommand);
                    break;
                case ActionType.DevelopPreset:
                    // Preset and function actions go to the plug-in as "<kind>:<value>" text over
                    // the send socket.
                    Lightroom.SocketTX_writeStringToSocket("DevelopPreset:" + action.developPreset.ID);
                    break;
                case ActionType.MaskingPreset:
                    Lightroom.SocketTX_writeStringToSocket("MaskingPreset:" + action.maskingPreset.PresetFileName);
                    break;
                case ActionType.LrFunction:
                    Lightroom.SocketTX_writeStringToSocket("LrFunction:" + action.lrFunction.FunctionCommandString);
                    break;
            }
        }

         void kHook_SpeedKeyDown(NSKey Key, CGPoint location)
        {
            SuperKeyDown = true;
            // The drag starts at the key-press position, and the cursor position is saved so
            // key-up can restore it.
            dragX = location.X;
            CursorPositionManager.SaveCursorPosition(location);
            DockSpeed.Instance.LrScreenHUDMouse = location;
            // Falls back to the app's HUD when none is set yet.
            MainUI.HUD ??= LrSuperKeysApp.hud;
            // The plug-in answers a zero change with the parameter's value; ShowParamOnHUD shows it,
            // and shows now the value last answered (an answer repeating it is dropped).
            SendChange(LrCommands.SuperKeys.Find(k => KeyboardHook.IsKey(k.superKey, Key)).Param, 0);
            ShowParamOnHUD();
        }

        void kHook_SpeedKeyUp(NSKey keypressed)
        {
            // Flushed before SuperKeyDown is cleared, so steps made while the key was held still
            // reach the editor.
            lock (sendLock)
                SendBuffer();
            SuperKeyDown = false;
            CursorPositionManager.RestoreCursorPosition();
            if (LrSuperKeysApp.sharedMenuBarManager.Setting_AutoHideHUD)
                ((FaderPanel)MainUI.HUD.Window).FadeOut(true);
        }

        public static bool Enabled
        {
            get { return LRSKEnabled; }
        }

        /// <summary>
        /// Switches the helper on or off.
        /// </summary>
        public static void ToggleLRSKEnabled()
        {
            LRSKEnabled = !LRSKEnabled;
            KeyboardHook_ToggleLRSKEnabled();
        }

        public static void KeyboardHook_ToggleLRSKEnabled()
        {       
            // Only clears the shortcut-key flag; the hooks stay installed.
            SpeedKeys.bShortcutKeyDown = false;
        }

        void kHook_CTRLKey()
        {
        }

        /// <summary>
        /// The arrow keys step the current speed key's parameter, with right and up raising it and
        /// left and down lowering it.
        /// </summary>
        void kHook_RightArrow()
        {
            SendLrCommand(KeyboardHook.CurrentSuperKey, "+");
        }

        void kHook_LeftArrow()
        {
            SendLrCommand(KeyboardHook.CurrentSuperKey, "-");
        }

        void kHook_DownArrow()
        {
            SendLrCommand(KeyboardHook.CurrentSuperKey, "-");
        }

        void kHook_UpArrow()
        {
            SendLrCommand(KeyboardHook.CurrentSuperKey, "+");
        }

        void KeyboardHook_DecreaseKey(NSKey Key)
        {
            // Here the pressed key itself names the speed key, rather than the held one.
            SendLrCommand(Key, "-");
        }

        void KeyboardHook_IncreaseKey(NSKey Key)
        {
            SendLrCommand(Key, "+");
        }
        #endregion

        
        void SocketRXreceivedCmd(string msg)
        {
            // Only consecutive duplicates are dropped: A, B, A passes all three.
            if (msg == prevRxMsg)
                return;

            prevRxMsg = msg;
            // Splits at every colon; ExtractParamDetails joins the fields after the first back
            // together for messages whose data may contain colons.
            string[] rxPacket = msg.Split(':');

            rxCommand = rxPacket[0];
            ExtractParamDetails(rxPacket);
        }


        void ExtractMaskingPresets(System.IO.StringReader strReader)
        {
            // One preset file name a line.
            var presets = new System.Collections.Generic.List<string>();
            string line;
            // Lines may end in \n, \r\n or \r; empty data gives an empty list.
            while ((line = strReader.ReadLine()) != null)
                presets.Add(line);

            LrCPresets.MaskingPresets = presets;
            LrCPresets.CompletedMaskingPresets();
        }

        void ExtractDevelopPresets(System.IO.StringReader strReader)
        {
            // One preset a line: Folder|Name|ID.
            var presets = new System.Collections.Generic.List<DevelopPreset>();
            string line;
            while ((line = strReader.ReadLine()) != null)
            {
                string[] preset = line.Split('|');
                // Each line needs at least three '|' fields, and any further fields are ignored.
                presets.Add(new DevelopPreset { Folder = preset[0], Name = preset[1], ID = preset[2] });
            }

            LrCPresets.DevelopPresets = presets;
            LrCPresets.CompletedAll();
        }
   

         void ExtractParamDetails(string[] rxPacket)
        {
            // Everything after the command, with its colons, for the one-field messages.
            string rxData = string.Join(":", rxPacket, 1, rxPacket.Length - 1);

            switch (rxCommand)
            {
                // The value stays text. The minimum is kept as a decimal, and the maximum is
                // parsed and then truncated to int, so "5.7" becomes 5. Commands not listed are
                // ignored.
                case "ParamValue":  // ParamValue:<param>:<value>:<min>:<max>
                    lr_Params.lastParam = rxPacket[1];
                    lr_Params.lastValue = rxPacket[2];
                    lr_Params.minValue = decimal.Parse(rxPacket[3], System.Globalization.CultureInfo.InvariantCulture);
                    lr_Params.maxValue = (int)decimal.Parse(rxPacket[4], System.Globalization.CultureInfo.InvariantCulture);
                    ShowParamOnHUD();
                    break;
                case "Module":
                    Globals.CurrentLrModule = rxData;
                    break;
                case "Tool":
                    Globals.CurrentLrTool = rxData;
                    break;
                case "AppSettings":
                    lr_Params.FStopValues = rxData;
                    break;
                case "DevelopPresets":
                    // The receiving flag is set before the list is parsed and the completion call
                    // is made.
                    LrCPresets.ReceivingAll = true;
                    ExtractDevelopPresets(new System.IO.StringReader(rxData));
                    break;
                case "MaskingPresets":
                    LrCPresets.ReceivingMaskingPresets = true;
                    ExtractMaskingPresets(new System.IO.StringReader(rxData));
                    break;
            }
        }

    }
}
