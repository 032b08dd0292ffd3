// Left out of the build (see LrSuperKeys.csproj): SpeedKeysUI.CreateSpeedKeyButtons. Nothing
// calls it, and it needs a content-view key list, a SpeedKeyHUD class and a window controller on
// the view that the program does not have.
using AppKit;

namespace LrSuperKeys
{
    public partial class SpeedKeysUI
    {
		// Builds a button for each content view key.
		void CreateSpeedKeyButtons()
		{
			var count = 0;
			// Makes one button and one SpeedKeyHUD for each ContentViewKey, using the key's title
			// as both the button title and the HUD name.
			foreach ( ContentViewKey row in LrSuperKeysApp.sharedMenuBarManager.ContentView )
			{
				var ctrl = new NSButton();
				ctrl.WantsLayer = true;
				ctrl.Layer.BackgroundColor = NSColor.SystemGreen.CGColor;
				ctrl.Layer.CornerRadius = 15;
				// Every button opens or closes the speed menu window, whichever key it belongs to.
				ctrl.Activated += (sender, e) => View.windowController.ToggleSpeedMenuWindow(this);
				ctrl.Title = row.Title;
				var keyHUD = new SpeedKeyHUD(systweakid: count);
				keyHUD.sKeyButtonName = row.Title;
				keyHUD.sKey = ctrl;
			}
			// Disposes the designer outlets and sets them to null. Any code after this must not
			// use them.
			ReleaseDesignerOutlets();
		}
    }
}
