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
        public SpeedKeys()
        {
            lr_Params = new LrCommands();
            lr_Params.LoadSuperKeys();
            sendTimer = new System.Timers.Timer(Math.Max(70, UpdateLrRate));
            sendTimer.Elapsed += sendTimer_Elapsed;

            lrSocketRX.CommandReceived += SocketRXreceivedCmd;
            lrSocketRX.ConnectionEstablished += SocketRXConnected;
        }

        public static int txPort;
        public static int rxPort;

        static string prevRxMsg;
        static string rxCommand;
        public static LrCommands lr_Params;

        public static ActionClass action;
        public static bool LRSKEnabled = true;
        public static bool SuperKeyDown;
        public static bool SuperMenuKeyDown;
        public static bool bShortcutKeyDown;
        public static System.Timers.Timer sendTimer;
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

        void SocketRXConnected()
        {
            // The send socket must be connected before announcing readiness; if the connection
            // fails nothing is sent.
            Lightroom.SocketTX_Connect();
            if (Lightroom.bLightroom_Connected == false)
                return;

            SendAppReadyToLrC();
        }

        public static void SendAppReadyToLrC()
        {
            Lightroom.SocketTX_Connect();
            if (Lightroom.bLightroom_Connected == false)
                return;

            Lightroom.SocketTX_writeStringToSocket("AppReady");

            // An empty FStopValues means the editor's settings have not arrived yet, so they are
            // requested again.
            if (lr_Params.FStopValues == "")
            {
                Lightroom.SocketTX_writeStringToSocket("RequestAppSettings");
            }

            // The timer only runs when the update rate is above the send interval; otherwise each
            // value goes out directly. Either switch clears any pending buffered value so stale
            // data is not sent.
            if ((SpeedKeys.UpdateLrRate < Globals.SendInterval) && (sendTimer.Enabled == true))
            {
                sendBufferValue = 0;
                sendBufferParam = "";
                sendTimer.Stop();
            }
            else if ((SpeedKeys.UpdateLrRate > Globals.SendInterval) && (sendTimer.Enabled == false))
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

        public static void UpdateDragSensitivity(int sliderValue)
        {
            SpeedKeys.Sensitivity = sliderValue;
        }

        /// <summary>
        /// Zero is stored as 1 so the drag sensitivity never becomes zero.
        /// </summary>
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

        public static void UpdateUpdateLrRate(int sliderValue)
        {
            SpeedKeys.UpdateLrRate = sliderValue;

            // A slider at SendInterval + 2 is the top stop and turns timed sending off; any other
            // value restarts the timer.
            if (sliderValue == (Globals.SendInterval + 2))
            {
                sendTimer.Stop();
            }
            else
            {
                // Interval is floored at 70 ms, so a slider value of 40 still gives 70.
                sendTimer.Interval = Math.Max(70, UpdateLrRate);
                sendTimer.Start();
            }    
        }

        static void UpdateHSLSelectorbyScreenZone(int Zone)
        {
            // IF HSLSelector is Enabled
            if (AppDelegate.pnlHSLSelector.Hidden == false)
            {
                // Hides every selector subview first, so only the one for the new zone is left
                // visible; zone 0 maps to option 1.
                ToggleHSLSelector(Globals.HSLoptions.HIDDEN);
                ToggleHSLSelector((Globals.HSLoptions)Zone + 1);
            }
        }

        public static void ScreenZones_ActiveScreenChanged()
        {
        }

        public static void ToggleHSLSelector(Globals.HSLoptions HSLOption)
        {
            foreach (var subview in AppDelegate.pnlHSLSelector.Subviews)
            {
                try
                {
                    if (((HSLOption == Globals.HSLoptions.HIDDEN) || (subview.Identifier == ((int)HSLOption).ToString())))
                    {
                        // Flips visibility rather than setting it, so calling twice with the same
                        // option restores the previous state.
                        subview.Hidden = (subview.Hidden == true) ? false : true;
                    }
                }
                catch
                {
                }
            }

            // The panel is shown only for a real option while a screen zone is known
            // (PreviousScreenZone not -1).
            if (((int)HSLOption > 0) && ScreenZones.PreviousScreenZone != -1)
            {
                AppDelegate.pnlHSLSelector.Hidden = false;
            }
        }
        #endregion


        #region Key Send/Receving Methods

        public static void SendLrCommand(NSKey SuperKey, string lrCommandOption)
     {
        }

         void sendTimer_Elapsed(Object sender, ElapsedEventArgs e)
         {
         }



        #endregion


        #region mHook (Mouse) Methods

         void CreateMouseEvents()
        {
        }

        void mHook_Mouse_Wheel(CGPoint ptLocat, Wheel_Direction direction)
        {
        }

        void mHook_Mouse_Middle_Up(CGPoint ptLocat)
        {
        }

        void mHook_Mouse_Forward_Down(CGPoint ptLocat)
        {
        }

         void mHook_Mouse_Back_Down(CGPoint ptLocat)
        {
        }

         static void mHook_Mouse_Move(CGPoint ptLocat)
         {
         }

        void mHook_Mouse_Left_Up(CGPoint ptLocat)
        {
        }

        void mHook_Mouse_Left_Down(CGPoint ptLocat)
        {
        }

        void mHook_Mouse_Left_DoubleClick(CGPoint ptLocat)
        {
        }
        #endregion

        #region kHook (Keyboard) Methods

         void CreateKeyboardEvents()
        {
        }

         void KeyboardHook_ActionActivated(NSKey Key, ModifierKeyTypes modifierKey)
        {
        }

         void kHook_SpeedKeyDown(NSKey Key, CGPoint location)
        {
        }

        void kHook_SpeedKeyUp(NSKey keypressed)
        {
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
            // Clears the shortcut-key flag so a key held during the toggle does not count as still
            // pressed.
            SpeedKeys.bShortcutKeyDown = false;
        }

        void kHook_CTRLKey()
        {
        }

        void kHook_RightArrow()
        {
        }

        void kHook_LeftArrow()
        {
        }

        void kHook_DownArrow()
        {
        }

        void kHook_UpArrow()
        {
        }

        void KeyboardHook_DecreaseKey(NSKey Key)
        {
        }

        void KeyboardHook_IncreaseKey(NSKey Key)
        {
        }
        #endregion

        
        void SocketRXreceivedCmd(string msg)
        {
            // A message identical to the last one is dropped; only changes are processed.
            if (msg == prevRxMsg)
                return;

            prevRxMsg = msg;
            // Packets are colon-separated with the command first; a message with no colon still
            // yields one element.
            string[] rxPacket = msg.Split(':');

            rxCommand = rxPacket[0];
            ExtractParamDetails(rxPacket);
        }


        void ExtractMaskingPresets(System.IO.StringReader strReader)
        {
            // One preset file name a line.
            var presets = new System.Collections.Generic.List<string>();
            string line;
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
                case "ParamValue":  // ParamValue:<param>:<value>:<min>:<max>
                    lr_Params.lastParam = rxPacket[1];
                    lr_Params.lastValue = rxPacket[2];
                    lr_Params.minValue = decimal.Parse(rxPacket[3], System.Globalization.CultureInfo.InvariantCulture);
                    lr_Params.maxValue = (int)decimal.Parse(rxPacket[4], System.Globalization.CultureInfo.InvariantCulture);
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
