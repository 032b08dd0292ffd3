using System;
using System.Diagnostics;

using Foundation;
using AppKit;

namespace LrSuperKeys
{
	//This class creates the Layout of the Preferences Window within the Configuration Section 
    [Register ("PreferencesUI")]
    public partial class PreferencesUI : NSView
    {
        // The update rate's top stop, where timed sending turns off (see SpeedKeys.UpdateUpdateLrRate).
        static int CriticalLrRate => Globals.SendInterval + 2;

        #region Constructors

        // Called when created from unmanaged code
        public PreferencesUI (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public PreferencesUI (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        /// <summary>
        /// CheckBoxChanged removes "CheckBox" from these identifiers to get the settings key, so
        /// each identifier must be the settings key plus that suffix.
        /// </summary>
        private void SetControlIdentifiers()
        {
            // Setup the identifiers that the control name with suffice them with "CheckBox"
            this.chkMinimizeOnStart.Identifier = "MinimizeOnStartCheckBox";
            this.chkInvertMouseWheel.Identifier = "InvertMouseWheelCheckBox";
            this.chkHUDFollowActiveScreen.Identifier = "HUDFollowActiveScreenCheckBox";
            this.chkAutoHideHUD.Identifier = "AutoHideHUDCheckBox";
            this.chkAutoHideSuperMenu.Identifier = "AutoHideSuperMenuCheckBox";
            this.chkRevealPanels.Identifier = "RevealPanelsCheckBox";
            this.chkPresetsInCatalog.Identifier = "PresetsInCatalogCheckBox";
            this.chkShowLrSKReady.Identifier = "ShowLrSKReadyCheckBox";
            this.chkFlipShiftHotkeys.Identifier = "FlipShiftHotkeysCheckBox";
            this.chkCheckForUpdates.Identifier = "CheckForUpdatesCheckBox";
            this.chkMouseBackForwardNav.Identifier = "MouseBackForwardNavCheckBox";
            this.chkMouseDownForDrag.Identifier = "MouseDownForDragCheckBox";
            this.chkContrainCrop.Identifier = "ContrainCropCheckBox";
            this.chkLeftDoubleClickReset.Identifier = "LeftDoubleClickResetCheckBox";
            this.chkEnableHUD.Identifier = "EnableHUDCheckBox";
            this.chkMiddleMouseClickReset.Identifier = "MiddleMouseClickResetCheckBox";
            // The sliders and labels keep their plain names as identifiers, with no suffix added.
            this.DragSensitivity.Identifier = "DragSensitivity";
            this.DragSensitivityLabel.Identifier = "DragSensitivityLabel";
            this.UpdateLrRate.Identifier = "UpdateLrRate";
            this.UpdateLrRateLabel.Identifier = "UpdateLrRateLabel";
        }

        /// <summary>
        /// Identifiers are set here because the outlets are only connected once the nib has loaded.
        /// </summary>
        public override void AwakeFromNib()
        {
            SetControlIdentifiers();
            CreateUIEvents();
        }

        #endregion
		
		//Resets the HUD position.
		void BtnResetHUDPosition_Activated (object sender, EventArgs e)
		{		
			LrSuperKeysApp.sharedMenuBarManager.ResetHUDLocation();
			RepositionHUD();
		}
				
		//Resets the SpeedMenu position and size.
		void BtnResetSpeedMenuPosition_Activated (object sender, EventArgs e)
		{		
			LrSuperKeysApp.sharedMenuBarManager.ResetSpeedMenuSize();
			RepositionSpeedMenu();
		}
		
		// Enables or disables the auto-hide SpeedMenu option.
		public bool EnableAutoHideSpeedMenu { 
			// Enables or disables only the checkbox. Its stored value is not changed.
			set {
				chkAutoHideSuperMenu.Enabled = value;
			}
		}
		
		public bool EnableSpeedMenuOption { 
			set {
				// Only the presets-in-catalog checkbox is affected by this setter.
				chkPresetsInCatalog.Enabled = value;
			}
		}
		
		private void LoadInit()
		{
		}
		
		//Handles the HUD Nudge slider events for left, right, up, down.
		private void UpDownHUDNudge_ValueChanged (object sender, EventArgs e)
		{	
			// Only the identifiers "Left", "Right", "Up" and "Down" are mapped to a settings key.
			var key = "";
			// The sender must be an NSStepper, or the cast throws.
			var stepper = (NSStepper)sender;
			var nudgeValue = stepper.DoubleValue;
			var direction = stepper.Identifier;
			
			switch(direction)
			{
				case "Left":
					// Left and Up pass 4, while Right and Down pass -4.
					LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(4);
					key = "HUDMoveHUDHorizontalMinus";
					break;
				case "Right":
					LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(-4);
					key = "HUDMoveHUDHorizontalPlus";
					break;
				case "Up":
					LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(4);
					key = "HUDMoveHUDVerticalMinus";
					break;
				case "Down":
					LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(-4);
					key = "HUDMoveHUDVerticalPlus";
					break;
			}
			//Save Setting
			LrSuperKeysApp.sharedMenuBarManager.mySettings.SetSetting(key, nudgeValue);
		}
		
		//Handles the Editor Sensitivity slider process.
        private void UpdateLrRate_Scroll(object sender, EventArgs e)
        {
			// Switch based on value of slider
			string rateText=string.Empty;
			var lrrText=string.Empty;
			
			// The range is reset to 0 through 100 on every scroll, replacing the maximum set in
			// CreateUIEvents.
			UpdateLrRate.MaxValue = 100;
			UpdateLrRate.MinValue = 0;
			
			// The end values 0 and 100 both snap to CriticalLrRate.
			if ((UpdateLrRate.IntValue == 0) || (UpdateLrRate.IntValue == 100))
			{
				/* Patch to a bug that sometimes causes the updates lr rate slider to force a value of 0 once triggered. */
				UpdateLrRate.DoubleValue = CriticalLrRate;
			}
			double rate = UpdateLrRate.DoubleValue;
			
			// At or above CriticalLrRate the label shows an infinity sign instead of the number.
			if (UpdateLrRate.IntValue >= CriticalLrRate)
			{
				rateText = "\u221E";
			}
			else
			{
				rateText = UpdateLrRate.IntValue.ToString() ;
			}
			
			// Shows the integer value as a fraction with two decimals, using the invariant culture
			// so the decimal point is always ".". For example, 37 gives "37 (0.37) ".
			lrrText = (UpdateLrRate.IntValue/100.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
			UpdateLrRateLabel.StringValue = rateText+" ("+lrrText+") ";
									
			//save the value of UpdateLrRate to app settings but not UI
			LrSuperKeysApp.sharedMenuBarManager.SetUpdateLrRate(rate);
			LrSuperKeysApp.sharedMenuBarManager.mySettings.UpdateLrRate = rate;
		}
		

		
		//Saves the value of a changed checkbox to the settings and to the SharedMenuBarManager.
		public void CheckBoxChanged(object sender, EventArgs e) {
			// Get the sender of the checkbox
			var checkbox = sender as NSButton;
			
			// Do we have a checkbox
			if (checkbox != null)
			{
				// Grab the checkboxes value
				var state = checkbox.State;
				
				// Grab the settings key (removing the control word from it)
				var key = checkbox.Identifier.Replace ("CheckBox", "");

				// Save setting value
				LrSuperKeysApp.sharedMenuBarManager.mySettings.SetSetting (key, state == NSCellStateValue.On);
				
				// Save property value in SharedMenuBarManager
				switch (key)
				{
					case "MinimizeOnStart":
						LrSuperKeysApp.sharedMenuBarManager.Setting_MinimizeOnStart = state == NSCellStateValue.On;
						break;
					case "InvertMouseWheel":
						LrSuperKeysApp.sharedMenuBarManager.Setting_InvertMouseWheel = state == NSCellStateValue.On;
						break;
					case "HUDFollowActiveScreen":
						LrSuperKeysApp.sharedMenuBarManager.Setting_HUDFollowActiveScreen = state == NSCellStateValue.On;
						break;
					case "AutoHideHUD":
						LrSuperKeysApp.sharedMenuBarManager.Setting_AutoHideHUD = state == NSCellStateValue.On;
						break;
					case "AutoHideSuperMenu":
						LrSuperKeysApp.sharedMenuBarManager.Setting_AutoHideSpeedMenu = state == NSCellStateValue.On;
						break;
					case "RevealPanels":
						LrSuperKeysApp.sharedMenuBarManager.Setting_RevealPanels = state == NSCellStateValue.On;
						Globals.LrKC_Prefs_RevealPanelAfterToggle = LrSuperKeysApp.sharedMenuBarManager.Setting_RevealPanels;
						LrCSettings.UpdatePluginRevealPanels();
						break;
					case "PresetsInCatalog":
						LrSuperKeysApp.sharedMenuBarManager.Setting_PresetsInCatalog = state == NSCellStateValue.On;
						Globals.LrKC_Prefs_AllowPresetsInCatalog = LrSuperKeysApp.sharedMenuBarManager.Setting_PresetsInCatalog;
						LrCSettings.SetPresetsInCatalogFlagInPlugin();
						break;
					case "ShowLrSKReady":
						LrSuperKeysApp.sharedMenuBarManager.Setting_ShowLrSKReady = state == NSCellStateValue.On;
						break;
					case "FlipShiftHotkeys":
						LrSuperKeysApp.sharedMenuBarManager.Setting_FlipShiftHotkeys = state == NSCellStateValue.On;
						break;
					case "CheckForUpdates":
						LrSuperKeysApp.sharedMenuBarManager.Setting_CheckForUpdates = state == NSCellStateValue.On;
						break;
					case "MouseBackForwardNav":
						LrSuperKeysApp.sharedMenuBarManager.Setting_MouseBackForwardNav = state == NSCellStateValue.On;
						break;
					case "MouseDownForDrag":
						LrSuperKeysApp.sharedMenuBarManager.Setting_MouseDownForDrag = state == NSCellStateValue.On;
						break;
					case "ContrainCrop":
						LrSuperKeysApp.sharedMenuBarManager.Setting_ContrainCrop = state == NSCellStateValue.On;
						Globals.LrKC_Prefs_ConstrainCrop = LrSuperKeysApp.sharedMenuBarManager.Setting_ContrainCrop;
						LrCSettings.UpdatePluginConstrainCrop();
						break;
					case "LeftDoubleClickReset":
						LrSuperKeysApp.sharedMenuBarManager.Setting_LeftDoubleClickReset = state == NSCellStateValue.On;
						break;
					case "EnableHUD":
						LrSuperKeysApp.sharedMenuBarManager.Setting_EnableHUD = state == NSCellStateValue.On;
						break;
					case "MiddleMouseClickReset":
						LrSuperKeysApp.sharedMenuBarManager.Setting_MiddleMouseClickReset = state == NSCellStateValue.On;
						break;
				}												
			}
		}
		
		//Creates the events needed for the preferences window, Checkboxes for left hand preferences settings, Checkboxes for Left hand behavior settings, 
		//Checkboxes for Left hand drag settings and updates the values of HUD nudging. Sliders for Top Right Drag Sensitivity and
		//Editor Sensitivity settings. Finally it calls Helper Function ApplyUserSettings(); that loads stored user settings if there were previous
		//settings in the settings file.
		public void CreateUIEvents() {
			// Wire up event handlers for the left-hand preferences checkboxes
			chkMinimizeOnStart.Activated += CheckBoxChanged;
			chkInvertMouseWheel.Activated += CheckBoxChanged;
			chkHUDFollowActiveScreen.Activated += CheckBoxChanged;
			chkAutoHideHUD.Activated += CheckBoxChanged;
			chkAutoHideSuperMenu.Activated += CheckBoxChanged;
			chkRevealPanels.Activated += CheckBoxChanged;
			chkPresetsInCatalog.Activated += CheckBoxChanged;
			
			// Wire up event handlers for the lower left-side checkboxes
			chkShowLrSKReady.Activated += CheckBoxChanged;
			chkFlipShiftHotkeys.Activated += CheckBoxChanged;
			chkCheckForUpdates.Activated += CheckBoxChanged;
			
			// Wire up event handlers for left behavior side checkboxes
			chkMouseBackForwardNav.Activated += CheckBoxChanged;
			chkMouseDownForDrag.Activated += CheckBoxChanged;
			chkContrainCrop.Activated += CheckBoxChanged;
			chkLeftDoubleClickReset.Activated += CheckBoxChanged;
			chkEnableHUD.Activated += CheckBoxChanged;
			chkMiddleMouseClickReset.Activated += CheckBoxChanged;
			
			//Wire up Event handlers for Left Behavior Side checkbox
			chkMouseDownForDrag.Activated += CheckBoxChanged;
			
			//Setup Up/Down HUD Nudge Settings
			upDownHUDNudge.Identifier = "Left";
			upDownHUDNudge.Activated += UpDownHUDNudge_ValueChanged;
			// The stepper's maximum comes from the manager's response to a +4 nudge.
			var plusVal = LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(4);
			upDownHUDNudge.MaxValue = plusVal;
			// The stepper moves by one nudge step.
			upDownHUDNudge.Increment = LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(1);
			
			//Setup Max Values Slider/Scroll for UpdateLrRate
			UpdateLrRate.MaxValue = CriticalLrRate;
			
			// Wire up event handlers for the right-hand preferences sliders.
			DragSensitivity.Activated += DragSensitivity_Scroll;
			UpdateLrRate.Activated += UpdateLrRate_Scroll;
			
			// The reset and check-now buttons.
			btnResetHUDPosition.Activated += BtnResetHUDPosition_Activated;
			btnResetSpeedMenuPosition.Activated += BtnResetSpeedMenuPosition_Activated;
			btnUpdatesCheckNow.Activated += BtnUpdatesCheckNow_Click;
			
			// This takes the users current saved settings and applies them to the UI
			ApplyUserSettings();
		}
		
        //Helper function for loading saved user settings form Settings Save files.
		public void ApplyUserSettings()
		{
			//Minimize on Start			
			SetCheckBoxToUserSetting(chkMinimizeOnStart, "MinimizeOnStart", LrSuperKeysApp.sharedMenuBarManager.Setting_MinimizeOnStart);
			SetCheckBoxToUserSetting(chkInvertMouseWheel, "InvertMouseWheel", LrSuperKeysApp.sharedMenuBarManager.Setting_InvertMouseWheel);
			SetCheckBoxToUserSetting(chkHUDFollowActiveScreen, "HUDFollowActiveScreen", LrSuperKeysApp.sharedMenuBarManager.Setting_HUDFollowActiveScreen);
			SetCheckBoxToUserSetting(chkAutoHideHUD, "AutoHideHUD", LrSuperKeysApp.sharedMenuBarManager.Setting_AutoHideHUD);
			SetCheckBoxToUserSetting(chkAutoHideSuperMenu, "AutoHideSuperMenu", LrSuperKeysApp.sharedMenuBarManager.Setting_AutoHideSpeedMenu);
			SetCheckBoxToUserSetting(chkRevealPanels, "RevealPanels", LrSuperKeysApp.sharedMenuBarManager.Setting_RevealPanels);
			SetCheckBoxToUserSetting(chkPresetsInCatalog, "PresetsInCatalog", LrSuperKeysApp.sharedMenuBarManager.Setting_PresetsInCatalog);
			SetCheckBoxToUserSetting(chkShowLrSKReady, "ShowLrSKReady", LrSuperKeysApp.sharedMenuBarManager.Setting_ShowLrSKReady);
			SetCheckBoxToUserSetting(chkMouseBackForwardNav, "MouseBackForwardNav", LrSuperKeysApp.sharedMenuBarManager.Setting_MouseBackForwardNav);
			SetCheckBoxToUserSetting(chkMouseDownForDrag, "MouseDownForDrag", LrSuperKeysApp.sharedMenuBarManager.Setting_MouseDownForDrag);
			SetCheckBoxToUserSetting(chkContrainCrop, "ContrainCrop", LrSuperKeysApp.sharedMenuBarManager.Setting_ContrainCrop);
			SetCheckBoxToUserSetting(chkLeftDoubleClickReset, "LeftDoubleClickReset", LrSuperKeysApp.sharedMenuBarManager.Setting_LeftDoubleClickReset);
			SetCheckBoxToUserSetting(chkEnableHUD, "EnableHUD", LrSuperKeysApp.sharedMenuBarManager.Setting_EnableHUD);
			SetCheckBoxToUserSetting(chkMiddleMouseClickReset, "MiddleMouseClickReset", LrSuperKeysApp.sharedMenuBarManager.Setting_MiddleMouseClickReset);
			SetCheckBoxToUserSetting(chkFlipShiftHotkeys, "FlipShiftHotkeys", LrSuperKeysApp.sharedMenuBarManager.Setting_FlipShiftHotkeys);
			SetCheckBoxToUserSetting(chkCheckForUpdates, "CheckForUpdates", LrSuperKeysApp.sharedMenuBarManager.Setting_CheckForUpdates);
			
			//Refresh Controls (trigger events).
			CheckBoxChanged(this, new EventArgs());
			
			// Set the Drag Sensitivity to what the value we saved
			DragSensitivity.DoubleValue =  LrSuperKeysApp.sharedMenuBarManager.GetPrefDragSensitivity();
			// Updates the label and writes the value back to settings and to the manager.
			UpdateDragSensitivity();
			
			// Set Update Lr Rate to what we saved
			UpdateLrRate.DoubleValue = LrSuperKeysApp.sharedMenuBarManager.GetUpdateLrRate();
			// Called directly so the label reflects the loaded value without waiting for a user
			// scroll.
			UpdateLrRate_Scroll(this, new EventArgs());
				
			//Initialize Max Up Down HUDNudge
			var plusVal = LrSuperKeysApp.sharedMenuBarManager.GetUpDownHUDNudge(4);
			upDownHUDNudge.MaxValue = plusVal;
		}
		
		//Helper function to Reposition the HUD to recent settings however causes UI lag.
		public void RepositionHUD()
		{
			// reposition HUD now
			var rect = LrSuperKeysApp.hud.Window.Frame;
			// The window is only moved when the stored location differs and the current frame has
			// a non-zero X and Y.
			if ( LrSuperKeysApp.sharedMenuBarManager.HUDLocation != rect.Location ) {
				if ( (rect.X != 0) && (rect.Y != 0) ) {
					// The current size is kept and only the origin changes. Both true arguments
					// redisplay and animate the move.
					LrSuperKeysApp.hud.Window.SetFrame(new CoreGraphics.CGRect(LrSuperKeysApp.sharedMenuBarManager.HUDLocation, LrSuperKeysApp.hud.Window.Frame.Size), true, true);
				}
			}
		}
		
		//Helper function to Restet SpeedMenu identical to Reset HUD however causes no UI lag.
		public void RepositionSpeedMenu()
		{
			// reposition SpeedMenu now
			var rect = LrSuperKeysApp.speedMenu.Window.Frame;
			// This uses the same rules as RepositionHUD, applied to the speed menu window.
			if (LrSuperKeysApp.sharedMenuBarManager.speedMenuLocation != rect.Location) {
				if ((rect.X != 0) && (rect.Y != 0)) {
					LrSuperKeysApp.speedMenu.Window.SetFrame(new CoreGraphics.CGRect(LrSuperKeysApp.sharedMenuBarManager.speedMenuLocation, LrSuperKeysApp.speedMenu.Window.Frame.Size), true, true);
				}
			}
		}
		
		//Allow the checkboxes to utilize what was previously saved by the user in the LrSuperKeys.Settings File.
		private void SetCheckBoxToUserSetting(NSButton chkBox, String userSettingString, bool defaultValue)
		{			
			NSCellStateValue checkboxState = new NSCellStateValue();
			// true maps to On and false maps to Off.
			checkboxState = defaultValue ? NSCellStateValue.On : NSCellStateValue.Off;
			
			//Set the Button
			chkBox.State = checkboxState;	
			
			//Read Setting	
			if ( LrSuperKeysApp.sharedMenuBarManager.mySettings.ExistsSetting(userSettingString) )
			{
				// The value read here is not applied to the checkbox.
				LrSuperKeysApp.sharedMenuBarManager.mySettings.GetSetting(userSettingString, defaultValue);
			}
		}
		
		//Handles the Right Drag Sensitivity slider scroll event begins it off.
		private void DragSensitivity_Scroll (object sender, EventArgs e)
		{
			UpdateDragSensitivity();
		}

		//Handles the right drag sensitivity slider process for values that range between 0.0 thru	7.0.
		private void UpdateDragSensitivity()
		{
			// Switch based on value of slider
			var dragVal = new double();
			// With no slider outlet, dragVal stays 0 and 0 is still saved.
			var drag_num = ""; ;
			
			if ( DragSensitivity != null ) {
				dragVal = DragSensitivity.DoubleValue;
				// Multiplying and then dividing by 7 gives back the slider value, so 3.5 shows as
				// "3.5". The text uses the current culture's format.
				drag_num = ((dragVal*7.0f)/7.0f).ToString() ;
				DragSensitivityLabel.StringValue = drag_num;
			}
			
			// Save setting
			LrSuperKeysApp.sharedMenuBarManager.mySettings.SetSetting("DragSensitivity", dragVal);
			
			// Save property
			LrSuperKeysApp.sharedMenuBarManager.Setting_DragSensitivity = dragVal;
			SpeedKeys.UpdateDragSensitivity((int)dragVal);
		}
		
		//Handles the Check for Updates event triggering.
		public static void BtnUpdatesCheckNow_Click( object sender, EventArgs e )
		{		
			NewsAndUpdates.CheckForUpdate(true);
		}

        #region Outlets

		[Outlet]
		NSButton btnResetHUDPosition { get; set; }

		[Outlet]
		NSButton btnResetSpeedMenuPosition { get; set; }

		[Outlet]
		NSButton btnUpdatesCheckNow { get; set; }

		[Outlet]
		NSButton chkAutoHideHUD { get; set; }

		[Outlet]
		NSButton chkAutoHideSuperMenu { get; set; }

		[Outlet]
		NSButton chkCheckForUpdates { get; set; }

		[Outlet]
		NSButton chkContrainCrop { get; set; }

		[Outlet]
		NSButton chkEnableHUD { get; set; }

		[Outlet]
		NSButton chkFlipShiftHotkeys { get; set; }

		[Outlet]
		NSButton chkHUDFollowActiveScreen { get; set; }

		[Outlet]
		NSButton chkInvertMouseWheel { get; set; }

		[Outlet]
		NSButton chkLeftDoubleClickReset { get; set; }

		[Outlet]
		NSButton chkMiddleMouseClickReset { get; set; }

		[Outlet]
		NSButton chkMinimizeOnStart { get; set; }

		[Outlet]
		NSButton chkMouseBackForwardNav { get; set; }

		[Outlet]
		NSButton chkMouseDownForDrag { get; set; }

		[Outlet]
		NSButton chkPresetsInCatalog { get; set; }

		[Outlet]
		NSButton chkRevealPanels { get; set; }

		[Outlet]
		NSButton chkShowLrSKReady { get; set; }

		[Outlet]
		NSSlider DragSensitivity { get; set; }

		[Outlet]
		NSTextField DragSensitivityLabel { get; set; }

		[Outlet]
		NSTextField lblHUDNudgeValue { get; set; }

		[Outlet]
		NSSlider UpdateLrRate { get; set; }

		[Outlet]
		NSTextField UpdateLrRateLabel { get; set; }

		[Outlet]
		NSStepper upDownHUDNudge { get; set; }

		/// <summary>
		/// Each outlet is disposed once and then set to null, so a repeated call is harmless.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnResetHUDPosition != null) {
				btnResetHUDPosition.Dispose ();
				btnResetHUDPosition = null;
			}

			if (btnResetSpeedMenuPosition != null) {
				btnResetSpeedMenuPosition.Dispose ();
				btnResetSpeedMenuPosition = null;
			}

			if (btnUpdatesCheckNow != null) {
				btnUpdatesCheckNow.Dispose ();
				btnUpdatesCheckNow = null;
			}

			if (chkAutoHideHUD != null) {
				chkAutoHideHUD.Dispose ();
				chkAutoHideHUD = null;
			}

			if (chkAutoHideSuperMenu != null) {
				chkAutoHideSuperMenu.Dispose ();
				chkAutoHideSuperMenu = null;
			}

			if (chkCheckForUpdates != null) {
				chkCheckForUpdates.Dispose ();
				chkCheckForUpdates = null;
			}

			if (chkContrainCrop != null) {
				chkContrainCrop.Dispose ();
				chkContrainCrop = null;
			}

			if (chkEnableHUD != null) {
				chkEnableHUD.Dispose ();
				chkEnableHUD = null;
			}

			if (chkFlipShiftHotkeys != null) {
				chkFlipShiftHotkeys.Dispose ();
				chkFlipShiftHotkeys = null;
			}

			if (chkHUDFollowActiveScreen != null) {
				chkHUDFollowActiveScreen.Dispose ();
				chkHUDFollowActiveScreen = null;
			}

			if (chkInvertMouseWheel != null) {
				chkInvertMouseWheel.Dispose ();
				chkInvertMouseWheel = null;
			}

			if (chkLeftDoubleClickReset != null) {
				chkLeftDoubleClickReset.Dispose ();
				chkLeftDoubleClickReset = null;
			}

			if (chkMiddleMouseClickReset != null) {
				chkMiddleMouseClickReset.Dispose ();
				chkMiddleMouseClickReset = null;
			}

			if (chkMinimizeOnStart != null) {
				chkMinimizeOnStart.Dispose ();
				chkMinimizeOnStart = null;
			}

			if (chkMouseBackForwardNav != null) {
				chkMouseBackForwardNav.Dispose ();
				chkMouseBackForwardNav = null;
			}

			if (chkMouseDownForDrag != null) {
				chkMouseDownForDrag.Dispose ();
				chkMouseDownForDrag = null;
			}

			if (chkPresetsInCatalog != null) {
				chkPresetsInCatalog.Dispose ();
				chkPresetsInCatalog = null;
			}

			if (chkRevealPanels != null) {
				chkRevealPanels.Dispose ();
				chkRevealPanels = null;
			}

			if (chkShowLrSKReady != null) {
				chkShowLrSKReady.Dispose ();
				chkShowLrSKReady = null;
			}

			if (DragSensitivity != null) {
				DragSensitivity.Dispose ();
				DragSensitivity = null;
			}

			if (DragSensitivityLabel != null) {
				DragSensitivityLabel.Dispose ();
				DragSensitivityLabel = null;
			}

			if (lblHUDNudgeValue != null) {
				lblHUDNudgeValue.Dispose ();
				lblHUDNudgeValue = null;
			}

			if (UpdateLrRate != null) {
				UpdateLrRate.Dispose ();
				UpdateLrRate = null;
			}

			if (UpdateLrRateLabel != null) {
				UpdateLrRateLabel.Dispose ();
				UpdateLrRateLabel = null;
			}

			if (upDownHUDNudge != null) {
				upDownHUDNudge.Dispose ();
				upDownHUDNudge = null;
			}
		}

		#endregion
    }
}
