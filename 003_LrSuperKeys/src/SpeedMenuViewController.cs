/*
 * Runs the "Control Panel" window. It loads the user settings into its switches, and its masking
 * buttons send fixed commands to the plug-in. Local adjustment presets are kept in AppSettings as
 * a JSON order list plus a dictionary. They are shown both in a combo box and in a draggable stack
 * that is rebuilt on every change, and a drag rewrites the order from the rows as they stand. A
 * static event passes enable or disable requests from the checkbox and from KeyboardHook to
 * whoever subscribes.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using static LrSuperKeys.Extensions;
using System.Threading.Tasks;

namespace LrSuperKeys
{
    /// <summary>
    /// Exported to the Objective-C runtime under this name so the storyboard can create it.
    /// </summary>
    [Register ("SpeedMenuViewController")]
    public class SpeedMenuViewController : NSViewController
    {
        public delegate void ToggleLRSKEnabledHandler(bool Enabled);

        [Outlet]
        private NSButton AutoHideSpeedMenuSwitch { get; set; }
        [Outlet]
        private NSButton btnSelectObjects { get; set; }
        [Outlet]
        private NSButton btnSelectBackground { get; set; }
        [Outlet]
        private NSButton btnSelectSubject { get; set; }
        [Outlet]
        private NSButton btnSelectSky { get; set; }
        [Outlet]
        private NSButton btnSelectPeople { get; set; }
        [Outlet]
        private NSButton btnHide { get; set; }
        [Outlet]
        private NSComboBox cboLocalPresets { get; set; }
        [Outlet]
        private NSButton chkDisablePlugin { get; set; }
        [Outlet]
        private NSButton chkCompactList { get; set; }
        [Outlet]
        private NSButton ImageButton { get; set; }
        [Outlet]
        private NSButton btnAddLocalPreset { get; set; }
        [Outlet]
        private NSScrollView LocalPresetsScrollView { get; set; }
        [Outlet]
        private NSStackView LocalPresetsStackView { get; set; }
        [Outlet]
        private NSView pnlMasking { get; set; }

        /// <summary>
        /// Static, so subscribers are shared by every instance of the controller; it is null until
        /// one subscribes.
        /// </summary>
        static ToggleLRSKEnabledHandler toggleLRSKEnabledHandler = null;

        private void ReleaseDesignerOutlets()
        {
            AutoHideSpeedMenuSwitch = null;
            btnSelectObjects        = null;
            btnSelectBackground     = null;
            btnSelectSubject        = null;
            btnSelectSky            = null;
            btnSelectPeople         = null;
            btnHide                 = null;
            cboLocalPresets         = null;
            chkDisablePlugin        = null;
            chkCompactList          = null;
            ImageButton             = null;
            btnAddLocalPreset       = null;
            LocalPresetsScrollView  = null;
            LocalPresetsStackView   = null;
            pnlMasking              = null;
        }

        public SpeedMenuViewController(IntPtr handle) : base(handle)
        {
        }

        public SpeedMenuViewController()
        {
        }


        /// <summary>
        /// View.Window is set only once the view is in a window, so window settings are made here
        /// rather than in ViewDidLoad.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            View.Window.Title = "Control Panel";
            View.Window.MovableByWindowBackground = true;
            // The panel looks like the window that was key when it came up (if there was one).
            View.Window.AppearanceSource = NSApplication.SharedApplication.KeyWindow?.ContentViewController?.View;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
                       
            // Settings are initialised before SpeedMenu_Load, which reads them to set the
            // switches.
            AppSettings.Init();

            // Do any additional setup after loading the view.
            Debug.LogToFile();

            SpeedMenu_Load();

          // These outlets are checked for null before use, as optional ones.
          if (chkDisablePlugin != null)
                chkDisablePlugin.ToolTip = "Disables all Super Keys smart keycuts :  Shift+1, Shift+2 and etc. ";
                
            if (chkCompactList!=null)
                chkCompactList.ToolTip = "Compact view of the Custom Local Adjustment Settings";


            // Only btnSelectBackground is checked; the four other selection buttons are used on
            // the strength of that one check.
            if (btnSelectBackground != null) {
                btnSelectBackground.ToolTip = "Select and apply controls on the Background mask";
                btnSelectObjects.ToolTip = "Select and apply controls on the Objects mask";
                btnSelectPeople.ToolTip = "Select and apply controls on the People mask";
                btnSelectSky.ToolTip = "Select and apply controls on the Sky mask";
                btnSelectSubject.ToolTip = "Select and apply controls on the Subject mask";

          }

           

        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

        }

        public override void ViewWillLayout()
        {
            base.ViewWillLayout();
        }

        private void SetAutoHideSwitch()
        {
            // BoolForKey gives false for a key never set, so the switch starts Off until the user
            // turns it on.
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("SpeedMenuAutoHide"))
                AutoHideSpeedMenuSwitch.State = NSCellStateValue.On;
            else
                AutoHideSpeedMenuSwitch.State = NSCellStateValue.Off;
        }


        /// <summary>
        /// Write-only; it stores the same default that SetAutoHideSwitch reads and
        /// AutoHideSpeedMenuSwitch_Activated writes.
        /// </summary>
        public bool AutoHideState { set => NSUserDefaults.StandardUserDefaults.SetBool(value, "SpeedMenuAutoHide"); }

        private void SpeedMenu_Load()
        {
            // An exception at any step is logged and ends the method there, so any handlers wired
            // after that step stay unattached.
            try
            {
                SetAutoHideSwitch();

              if (chkDisablePlugin != null)
                    chkDisablePlugin.State = AppSettings.DisablePlugin ? NSCellStateValue.On : NSCellStateValue.Off;

               if(chkCompactList!=null)
                    chkCompactList.State = AppSettings.ListCompact ? NSCellStateValue.On : NSCellStateValue.Off;

                // The masking panel shows only when the setting allows it and the outlet exists;
                // otherwise it is hidden.
                if (AppSettings.EnableMaskingUi)
                {
                 if(pnlMasking != null)
                    pnlMasking.Hidden = false;
                }
                else
                {
                    pnlMasking.Hidden = true;
                }

                // Blocks the UI thread until the thread-pool check returns, and sets up the
                // watcher only when Lightroom is not running.
                var lrInstanceRunning = Task.Run(() => LightroomIsRunning()).Result;

                if (!lrInstanceRunning)
                {
                    SetupLightroomWatcher();
                }

                // Both WillDismiss and SelectionChanged store the chosen preset.
                cboLocalPresets.WillDismiss += CboLocalPresets_WillDismiss;

              if(cboLocalPresets != null)
                  cboLocalPresets.ToolTip = "Select a preset to to load a custom set of local adjustment controls";

                cboLocalPresets.SelectionChanged += CboLocalPresets_SelectionChanged;
                chkDisablePlugin.Activated += ChkDisablePlugin_Activated;
                chkCompactList.Activated += ChkCompactList_Activated;
                AutoHideSpeedMenuSwitch.Activated += AutoHideSpeedMenuSwitch_Activated;
                btnAddLocalPreset.Activated += BtnAddLocalPreset_Activated;
                btnHide.Activated += BtnHide_Activated;

                if (btnSelectBackground != null)
                {
                    btnSelectSky.Activated += BtnSelectSky_Activated;
                    btnSelectSubject.Activated += BtnSelectSubject_Activated;
                    btnSelectBackground.Activated += BtnSelectBackground_Activated;
                    btnSelectObjects.Activated += BtnSelectObjects_Activated;
                    btnSelectPeople.Activated += BtnSelectPeople_Activated;
                }

                KeyboardHook.ToggleLRSKEnabled += KeyboardHook_ToggleLRSKEnabled;

                LoadLocalAdjustmentPresets();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString() + " in file: " + ex.StackTrace);
            }

        }


        private void CboLocalPresets_WillDismiss(object sender, EventArgs e)
        {
            var selectedIndex = cboLocalPresets.SelectedIndex;
            // SelectedIndex is below zero when nothing is chosen, and then nothing is stored or
            // sent.
            if (selectedIndex < 0) return;

            AppSettings.ActiveLocalAdjustmentsPreset = cboLocalPresets.SelectedValue.ToString();

            // Only the dismiss path asks the plug-in to reload controls; SelectionChanged just
            // stores the choice.
            SendMessageToPlugin(this, "refreshLocalAdjustmentControls()");
        }

        private void KeyboardHook_ToggleLRSKEnabled()
        {
            // Passes the current AppSettings.DisablePlugin value straight to the subscribers.
            toggleLRSKEnabledHandler(AppSettings.DisablePlugin);
        }

        /// <summary>
        /// add first removes the same delegate, so subscribing one handler twice still leaves a
        /// single copy to be called.
        /// </summary>
        public static event ToggleLRSKEnabledHandler ToggleLRSKEnabled
        {

            add
            {
                ToggleLRSKEnabled -= value;
                toggleLRSKEnabledHandler += value;
            }

            remove => toggleLRSKEnabledHandler -= value;
        }

        private void ChkDisablePlugin_Activated(object sender, EventArgs e)
        {

            // The handlers take whether the helper is to be on; the box says "disabled".
            toggleLRSKEnabledHandler?.Invoke(chkDisablePlugin.State != NSCellStateValue.On);

        }

        private void ChkCompactList_Activated(object sender, EventArgs e)
        {
            // Stores true when the box is checked and false otherwise.
            AppSettings.ListCompact = chkCompactList.State == NSCellStateValue.On;
        }


        /// <summary>
        /// Each masking button sends one fixed command string to the plug-in; only the string
        /// differs between them.
        /// </summary>
        private void BtnSelectSky_Activated(object sender, EventArgs e)
        {
            SendMessageToPlugin(this, "bits--editMasking--1--DefaultSelectAi();");
        }

        private void BtnSelectSubject_Activated(object sender, EventArgs e)
        {
            SendMessageToPlugin(this, "bits--editMasking--1--DefaultSelectSubject();");
        }

        private void BtnSelectBackground_Activated(object sender, EventArgs e)
        {
            SendMessageToPlugin(this, "bits--editMasking--1--DefaultSelectBackground();");
        }

        private void BtnSelectObjects_Activated(object sender, EventArgs e)
        {
            SendMessageToPlugin(this, "bits--editMasking--1--DefaultSelectObject();");
        }

        private void BtnSelectPeople_Activated(object sender, EventArgs e)
        {
            SendMessageToPlugin(this, "bits--editMasking--1--DefaultSelectPeople();");
        }

        private void DragStackView_OrderChanged()
        {
            try
            {
                // The document view is the DragStackView that LoadLocalAdjustmentPresets
                // installed.
                var dragStackView = LocalPresetsScrollView.DocumentView as NSStackView;
                var presetListFromView = new List<string>();
                // Rows run from the last preset to the first, so inserting each at index 0 gives
                // back the stored order. For example, rows [C, B, A, last-state] give the list [A,
                // B, C].
                for (int i = 0; i < dragStackView.ArrangedSubviews.Length; i++)
                {
                    var presetFromView = dragStackView.ArrangedSubviews[i] as SKTextView;
                    // The rows stand last preset first, so each goes before the ones above it;
                    // the last-state row is shown only, never stored.
                    if (presetFromView.TextField.StringValue != AppSettings.LastLocalAdjustmentState)
                        presetListFromView.Insert(0, presetFromView.TextField.StringValue);
                }

                // The new order is stored as JSON, the same form JsonElementToList reads back.
                AppSettings.ActiveLocalAdjustmentsPresetOrder = Newtonsoft.Json.JsonConvert.SerializeObject(presetListFromView);

                // The outlet stack is cleared, and the reload builds a new DragStackView that
                // replaces the scroll view's document view.
                LocalPresetsStackView.ArrangedSubviews.ToList().ForEach(it => LocalPresetsStackView.RemoveArrangedSubview(it));
                LoadLocalAdjustmentPresets();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString() + " in file: " + ex.StackTrace);
            }
        }

        private void AutoHideSpeedMenuSwitch_Activated(object sender, EventArgs e)
        {
                // The switch state goes straight into the SpeedMenuAutoHide default.
                if (AutoHideSpeedMenuSwitch.State == NSCellStateValue.On)
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "SpeedMenuAutoHide");
                else
                    NSUserDefaults.StandardUserDefaults.SetBool(false, "SpeedMenuAutoHide");
        }

        private void CboLocalPresets_SelectionChanged(object sender, EventArgs e)
        {
            var selectedIndex = cboLocalPresets.SelectedIndex;
            if (selectedIndex < 0)
                return;

            AppSettings.ActiveLocalAdjustmentsPreset = cboLocalPresets.SelectedValue.ToString();
        }

        private async void BtnAddLocalPreset_Activated(object sender, EventArgs e)
        {
            var promptResult = await DialogPrompt("Enter a value and click OK to add a Custom Local Adjustment Preset", "Enter A Value", "OK", "Cancel", NSAlertStyle.Informational);
            // The answer is the button marker "[OK]" followed by the typed name.
            if (!string.IsNullOrEmpty(promptResult) && promptResult.StartsWith("[OK]"))
            {
                // For example, "[OK]Portrait" gives the preset name "Portrait"; an answer with
                // nothing after the marker adds nothing.
                var presetLabel = promptResult.Substring("[OK]".Length);
                if (presetLabel.Length > 0)
                {
                    AppSettings.ActiveLocalAdjustmentsPreset = presetLabel;
                    var localAdjCurrentSet = AppSettings.LocalAdjustmentsControlsSet;
                    // The new preset takes the current control set and becomes the active one,
                    // then goes on the end of the order list.
                    AppSettings.LocalAdjustmentPresets = AppSettings.LocalAdjustmentPresets.AddToLocalAdjustmentPresetsDict(AppSettings.ActiveLocalAdjustmentsPreset, localAdjCurrentSet);

                    AppSettings.ActiveLocalAdjustmentsPresetOrder = AppSettings.ActiveLocalAdjustmentsPresetOrder.AddToLocalAdjustmentPresetsOrderArray(AppSettings.ActiveLocalAdjustmentsPreset);
                    // The rows are rebuilt and the combo box reloaded so both show the new preset.
                    LocalPresetsStackView.RemoveAllArrangedSubviews();
                    LoadLocalAdjustmentPresets();

                    cboLocalPresets.ReloadData();

                }
            }
        }

        public void LoadLocalAdjustmentPresets()
        {
            try
            {
                Debug.LogToFile();
                // A new stack is built on each call, sized to the view's frame.
                var dragStackView = new DragStackView(this.View.Frame);
                dragStackView.ToolTip = "Drag to reorder items";
                dragStackView.Alignment = NSLayoutAttribute.Left;
                dragStackView.Orientation = NSUserInterfaceLayoutOrientation.Vertical;

                var presetOrderFile = AppSettings.ActiveLocalAdjustmentsPresetOrder.JsonElementToList();
                if (cboLocalPresets!=null)
                  cboLocalPresets.RemoveAll();

                // The last-state entry is added to the list read here when it is missing, so it
                // always gets a row. DragStackView_OrderChanged keeps it out of the stored order.
                if (!presetOrderFile.Contains(AppSettings.LastLocalAdjustmentState))

                    presetOrderFile.Add(AppSettings.LastLocalAdjustmentState);

                // Walks the list from its end, so rows and combo items come out reversed. For
                // example, [A, B, last-state] shows last-state, B, A from the top.
                for (var idx = presetOrderFile.Count - 1; idx >= 0; idx--)
                {
                    var key = presetOrderFile[idx];
                    var superKeyTextView = new SKTextView();
                    superKeyTextView.BackgroundColor = NSColor.FromRgba(65f / 255, 65f / 255, 65f / 255, 1.0f);
                    if (key == AppSettings.LastLocalAdjustmentState)
                        superKeyTextView.TextField.StringValue = AppSettings.LastLocalAdjustmentState;
                    else
                        superKeyTextView.TextField.StringValue = key;
                    // A click on the row reports its key: the preset's name.
                    superKeyTextView.SuperKeyArea.StringValue = superKeyTextView.TextField.StringValue;
                    superKeyTextView.TextField.ToolTip = "Drag to reorder items";
                    superKeyTextView.ClearButton.ToolTip = "Delete";

                    // Only the active preset's row starts with State 1.
                    switch (AppSettings.ActiveLocalAdjustmentsPreset == superKeyTextView.TextField.StringValue)
                    {
                        case true:
                            superKeyTextView.State = 1;
                            break;
                        case false:
                            superKeyTextView.State = 0;
                            break;
                    }

                    // The key reported here is the preset name from SuperKeyArea. State 0 leads to
                    // a delete prompt and State 1 to selecting the preset.
                    superKeyTextView.Action += async (object sender, string key, ModifierKeyTypes modifierKey) =>
                            {
                                var skTextView = sender as SKTextView;

                                switch (skTextView.State)
                                {
                                    case 0:
                                     var promptResult = await DialogPrompt("Delete the " + key + " preset?", "", "Yes", "No", NSAlertStyle.Informational);

                                        if (promptResult == "[Yes]")
                                        {
                                            // The active preset is never deleted, even after a
                                            // Yes.
                                            if (AppSettings.ActiveLocalAdjustmentsPreset == key)
                                                return;

                                            // just remove it from the table and return a new preset table json, then update the preferences.json
                                            dragStackView.RemoveArrangedSubview(skTextView);
                                            skTextView.RemoveFromSuperview();
                                            cboLocalPresets.Remove(new NSString(key));


                                            // The preset is removed from both the dictionary and
                                            // the order list, and both are written back before the
                                            // rows are rebuilt.
                                            var dictResult = AppSettings.LocalAdjustmentPresets.JsonElementToDictionary().DeletePresetfromLocalAdjustmentPresetsDict(key);
                                            var arrayResult = AppSettings.ActiveLocalAdjustmentsPresetOrder.JsonElementToList().DeletePresetfromLocalAdjustmentPresetsOrderArray(key);

                                            AppSettings.LocalAdjustmentPresets = dictResult.ToSettingsJson();
                                            AppSettings.ActiveLocalAdjustmentsPresetOrder = arrayResult;

                                            LocalPresetsStackView.RemoveAllArrangedSubviews();
                                            LoadLocalAdjustmentPresets();
                                        }
                                        break;

                                    case 1:
                                        // Choosing the preset that is already active sends nothing
                                        // to the plug-in.
                                        if (AppSettings.ActiveLocalAdjustmentsPreset == key)
                                            return;

                                        cboLocalPresets.StringValue = key;
                                        AppSettings.ActiveLocalAdjustmentsPreset = skTextView.TextField.StringValue;

                                        SendMessageToPlugin(this, "refreshLocalAdjustmentControls()");
                                        break;
                                }

                            };

                    dragStackView.AddArrangedSubview(superKeyTextView);

                    if (cboLocalPresets!=null)
                        cboLocalPresets.Add(new NSString(key));
                }


               // Replaces the previous stack; OrderChanged is attached to each new stack as it is
               // installed.
               LocalPresetsScrollView.DocumentView = dragStackView;

               dragStackView.OrderChanged += DragStackView_OrderChanged;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString() + " in file: " + ex.StackTrace);
            }
        }

        private void BtnHide_Activated(object sender, EventArgs e)
        {
            // Closes the panel window, turning off dragging by background first.
            this.View.Window.MovableByWindowBackground = false;
            this.View.Window.Close();
        }

        private void ScrollToTopOfPresets()
        {
            // Scrolls to y equal to the document height minus the visible height, the top in
            // bottom-up coordinates. For example, 500 − 200 = 300. ReflectScrolledClipView then
            // moves the scrollers to match.
            var scrollOfPresets = LocalPresetsScrollView.DocumentView.Frame.Height - LocalPresetsScrollView.ContentView.Bounds.Height;
            LocalPresetsScrollView.ContentView.ScrollToPoint(new CGPoint(0, scrollOfPresets));
            LocalPresetsScrollView.ReflectScrolledClipView(LocalPresetsScrollView.ContentView);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);

            // The closed-hand cursor is replaced by the arrow in the same call, and the window is
            // made movable by dragging its background.
            NSCursor.ClosedHandCursor.Set();

            this.View.Window.MovableByWindowBackground = true;

            NSCursor.ArrowCursor.Set();

        }

        public override void MouseUp(NSEvent theEvent)
        {

            // The braces after the if are a plain block, not an else. So the arrow cursor is set
            // on every mouse-up, after the closed hand when ClickCount is 0.
            if (theEvent.ClickCount == 0)
            {
                NSCursor.ClosedHandCursor.Set();
            }
            {
                NSCursor.ArrowCursor.Set();

            }

            base.MouseUp(theEvent);


        }

    }
}
