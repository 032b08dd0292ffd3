using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Linq;

namespace LrSuperKeys
{
	// Helper class used to Create the Speed Menu panel that resides inside of the Preferences window.
    [Register ("SpeedKeysUI")]
    public partial class SpeedKeysUI : NSView
    {
		public delegate void EditChangeValuesClickedEventHandler();
		/// <summary>
		/// Raised by the Edit button. When the panel is built, the reveal-panels row subscribes so
		/// it can enable or disable itself.
		/// </summary>
		public event EditChangeValuesClickedEventHandler EditChangeValuesActivated;

		// Layout of the panel's rows, and the rows of the panel now shown.
		int checkboxDimension;
		int horizontalSpacer;
		System.Collections.Generic.List<SpeedKeysUIRow> SpeedKeysRows = new System.Collections.Generic.List<SpeedKeysUIRow>();
		// The settings the two development-key rows show.
		string devKey0Setting;
		string devKey1Setting;

        #region Constructors

        // Called when created from unmanaged code
        public SpeedKeysUI (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public SpeedKeysUI (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
			checkboxDimension = 25;
			horizontalSpacer = 50;
			// Runs before outlets may be connected. The setter returns early while the button is
			// null, so this has no effect until the button exists.
			DefaultKeysButtonIsHidden = true;
        }
		
		//Helper function hides the Default Keys edit button depending on Speed Menu CMS Mode State.
		public bool DefaultKeysButtonIsHidden {
			// The outlet is later pointed at the Reset button that CreateSuperKeyPanel builds, so
			// this setter then acts on that button.
			set {
				if (btnLoadDefaultKeys == null)
					return;
				if(value) {
					btnLoadDefaultKeys.Hidden = true;
				} else {
					btnLoadDefaultKeys.Hidden = false;
				}
			}
		}

        #endregion
		
		public override void AwakeFromNib()
        {
			CreateSuperKeyPanel();
			btnEditChangeValues.Activated += BtnEditChangeValues_Activated;
			ScrollToTopOfSpeedKeys();
        }

		
		// Raises the EditChangeValuesActivated event when the Edit button is clicked.
		void BtnEditChangeValues_Activated (object sender, EventArgs e)
		{		
		  // Does nothing when no handler is attached.
		  if (this.EditChangeValuesActivated != null) {
		    this.EditChangeValuesActivated ();
		  }
		}

		// Function provides Handling for the "Reset Speed" Button
		void BtnLoadDefaultKeys_Activated (object sender, EventArgs e)
		{		
			// Reset all the keys and values to defaults
			LrSuperKeysApp.sharedMenuBarManager.ResetSpeedKeySettings();
			
			// Apply changes
			CreateSuperKeyPanel();
			// The order matters: reset the stored keys first, then rebuild the rows from them,
			// then scroll. Scrolling first would act on the old document view.
			ScrollToTopOfSpeedKeys();
		}
		
		//scrolls to the top of panel on open.
		private void ScrollToTopOfSpeedKeys()
		{
			// The top of a non-flipped document view sits at its height minus the visible height.
			// ReflectScrolledClipView then moves the scroller to match the new clip position.
			SKScrollView.ContentView.ScrollToPoint(new CGPoint(0, SKScrollView.DocumentView.Frame.Height - SKScrollView.ContentView.Bounds.Height));
			SKScrollView.ReflectScrolledClipView(SKScrollView.ContentView);
		}
			
        // The below function creates the Speed Menu panel that resides inside of the Preferences window.
		public void CreateSuperKeyPanel()
		{			
			// Reset SpeedKeysRows, and the Edit handlers of the rows it held
			SpeedKeysRows.ForEach(row => EditChangeValuesActivated -= row.CheckBoxEnableSpeedKeyRow);
			SpeedKeysRows.Clear();
			
			// Create a stack view so we can add individual rows
			var rowStackView = new NSStackView()
			{
				Distribution = NSStackViewDistribution.GravityAreas,
				Orientation = NSUserInterfaceLayoutOrientation.Vertical,
				Spacing = 5,
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			
			// Holds the two development-key rows side by side. It is added to the main stack only
			// after the divider label, so it appears below it.
			var rowStackRowView = new NSStackView()
			{
				Distribution = NSStackViewDistribution.GravityAreas,
				Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
				Spacing = horizontalSpacer,
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			
			
			// This is the only checkbox row. Its enabled state is set further down from the stored
			// reveal-panels preference.
			var RevealPanelsCheckBoxView = new SpeedKeysUIRow("revealpanels", "Reveal Panels When Other Key Pressed", null);
			RevealPanelsCheckBoxView.BuildCheckboxView(true, checkboxDimension);
			rowStackView.AddView(RevealPanelsCheckBoxView.View, NSStackViewGravity.Top);
			// SpeedKeysRows is cleared at the start of each build, so it holds exactly the rows of
			// the current panel.
			SpeedKeysRows.Add(RevealPanelsCheckBoxView);
			
			// The Frame is a starting value only. Once the label is inside the stack view, its
			// position comes from the stack layout.
			NSTextField dividerLabel = new NSTextField()
            {
                StringValue = "\u2014\u2014  DEVELOPMENT KEYS  \u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014\u2014--------------------------------------",
                Selectable = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                TextColor = NSColor.FromRgb(0x55, 0x9c, 0xf8),
                Alignment = NSTextAlignment.Center,
                Frame = new CGRect(250, 5, 650, 20)
            };
            rowStackView.AddView(dividerLabel, NSStackViewGravity.Top);
            // Custom spacing applies to the gap after this view. The default gap of 5 stays for
            // the other rows.
            rowStackView.SetCustomSpacing(10f, dividerLabel); // Adjust the spacing between the checkbox and the divider

			//Speed Menu Cascade Modes Rows Located Here:
			//cascade1Mode
			var cascade1ModeView = new SpeedKeysUIRow("cascade1Mode", "Development Key 0", devKey0Setting); 
			// Leading and Trailing gravities put the two rows at opposite ends of the horizontal
			// stack, with horizontalSpacer as the minimum gap.
			rowStackRowView.AddView(cascade1ModeView.View, NSStackViewGravity.Leading);
			SpeedKeysRows.Add(cascade1ModeView);
			
			//cascade2Mode
			var cascade2ModeView = new SpeedKeysUIRow("cascade2Mode", "Development Key 1", devKey1Setting);
			rowStackRowView.AddView(cascade2ModeView.View, NSStackViewGravity.Trailing);
			SpeedKeysRows.Add(cascade2ModeView);
			
			//Top divider row to wrap mode development keys
			dividerLabel = new NSTextField()
            {
                StringValue = "\u2014\u2014  Mode Development Keys \u2014\u2014",
                Selectable = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                TextColor = NSColor.White,
                Alignment = NSTextAlignment.Center
            };			
            rowStackView.AddView(dividerLabel, NSStackViewGravity.Top);
            rowStackView.SetCustomSpacing(10f, dividerLabel); // Adjust the spacing between the checkbox and the divider

			//Add the stack row view to the main stack view and set the spacing to it.
			rowStackView.AddView(rowStackRowView, NSStackViewGravity.Top);
			
			// The checkbox row is enabled exactly when the reveal-panels preference is true.
			switch(LrSuperKeysApp.sharedMenuBarManager.GetPrefRevealPanels())
			{
				case false:
					RevealPanelsCheckBoxView.View.Enabled = false;
					break;
				case true:
					RevealPanelsCheckBoxView.View.Enabled = true;
					break;
			}
            EditChangeValuesActivated += RevealPanelsCheckBoxView.CheckBoxEnableSpeedKeyRow;
			
			//Re-Added the Reset Speed Menu Panel Button to the Panel Button separate horizontal area.
			//Load Default Keys Button
			var buttonContentViewRow = new NSStackView()
			{
				Distribution = NSStackViewDistribution.Fill,
				Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
				Spacing = horizontalSpacer,
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			
			// The corner radius and background need a layer, so WantsLayer must be set before
			// Layer is used.
			var LoadDefaultKeysButton = new NSButton()
			{
				Title = "Reset",
			};
            LoadDefaultKeysButton.WantsLayer = true;
			LoadDefaultKeysButton.Layer.BackgroundColor = NSColor.SystemTeal.CGColor;
			LoadDefaultKeysButton.Layer.CornerRadius = 15;
            LoadDefaultKeysButton.Activated += BtnLoadDefaultKeys_Activated;
			buttonContentViewRow.AddView(LoadDefaultKeysButton, NSStackViewGravity.Leading);
			
			// Keeps a reference so DefaultKeysButtonIsHidden can show or hide the rebuilt button.
			btnLoadDefaultKeys = LoadDefaultKeysButton;
						
			//CS Stake holder for Edit Change Button
			var SpacerLabel = new NSTextField()
            {
                StringValue = "",
                Selectable = false,
                Editable = false,
                Bezeled = false,
                BackgroundColor = NSColor.Clear,
                TextColor = NSColor.White,
                Alignment = NSTextAlignment.Center
            };
            // An empty label holds the trailing slot of the button row.
            buttonContentViewRow.AddView(SpacerLabel, NSStackViewGravity.Trailing);
			
			// Bottom gravity keeps the button row below all of the top-gravity rows.
			rowStackView.AddView(buttonContentViewRow, NSStackViewGravity.Bottom);
		
			// Assign rowStackView to scroll view
			SKScrollView.DocumentView = rowStackView;
			
			// Only vertical scrolling is offered. The rows are laid out to the panel's width.
			SKScrollView.HasHorizontalScroller = false;
			SKScrollView.HasVerticalScroller = true;
		}
		
        #region Outlets

		[Outlet]
		NSButton btnEditChangeValues { get; set; }

		[Outlet]
		NSButton btnLoadDefaultKeys { get; set; }

		[Outlet]
		NSScrollView SKScrollView { get; set; }

		[Outlet]
		NSStackView SpeedKeysStackView { get; set; }

		/// <summary>
		/// Each outlet is disposed at most once and left null, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnEditChangeValues != null) {
				btnEditChangeValues.Dispose ();
				btnEditChangeValues = null;
			}

			if (btnLoadDefaultKeys != null) {
				btnLoadDefaultKeys.Dispose ();
				btnLoadDefaultKeys = null;
			}

			if (SKScrollView != null) {
				SKScrollView.Dispose ();
				SKScrollView = null;
			}

			if (SpeedKeysStackView != null) {
				SpeedKeysStackView.Dispose ();
				SpeedKeysStackView = null;
			}
		}

		#endregion
    }
}
