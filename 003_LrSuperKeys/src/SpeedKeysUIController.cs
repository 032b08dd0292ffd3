using System;
using System.Drawing;

using Foundation;
using AppKit;
using static LrSuperKeys.SpeedKeysUI;

namespace LrSuperKeys
{
	// Creates the Speed Menu panel inside the Preferences Window.
    [Register("SpeedKeysUIController")]
    public class SpeedKeysUIController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public SpeedKeysUIController(IntPtr handle) : base(handle)
        {
            // Every constructor runs Initialize, so setup added there applies however the
            // controller is created.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SpeedKeysUIController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "SpeedKeysUI" nib from the main bundle. That name must match the interface
        /// file.
        /// </summary>
        public SpeedKeysUIController() : base("SpeedKeysUI", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {

        }

        #endregion

        /// <summary>
        /// Hides the base View with the concrete type. The cast is only valid if the nib's root
        /// view is a SpeedKeysUI.
        /// </summary>
        public new SpeedKeysUI View
        {
            get
            {
                return (SpeedKeysUI)base.View;
            }
        }

        /// <summary>
        /// Size of the speed-keys page; the values page takes the same size.
        /// </summary>
        public SizeF AdjustSize()
        {
            return new SizeF((float)View.Frame.Width, (float)View.Frame.Height);
        }

        /// <summary>
        /// Builds the page's panel again from the key table and the saved preference.
        /// </summary>
        public void UpdateSpeedKeysUI()
        {
            View.CreateSuperKeyPanel();
        }

        /// <summary>
        /// Starts the engine once (MainUI.speedKeys) and links it to the plug-in on this machine,
        /// on the ports the settings give (LRSK_RX_PORT, LRSK_TX_PORT).
        /// </summary>
        public void ConnectToLuaPlugin()
        {
            var mainUI = (MainUI)Globals.mainUI;
            if (mainUI.speedKeys == null)
                mainUI.speedKeys = new SpeedKeys();
            if (lrSocketRX.Connected)
                return;

            SpeedKeys.rxPort = int.Parse(Environment.GetEnvironmentVariable("LRSK_RX_PORT") ?? "58765");
            SpeedKeys.txPort = int.Parse(Environment.GetEnvironmentVariable("LRSK_TX_PORT") ?? "58766");
            lrSocketRX.ConnectRXSocket(SpeedKeys.rxPort);
        }

        /// <summary>
        /// Stops watching the plug-in and closes the link; a second call finds nothing to close.
        /// </summary>
        public void CloseLuaConnection()
        {
            MainUI.LrTimer?.Stop();
            lrSocketRX.Close();
            lrSocketTX.Close();
        }
    }
}
