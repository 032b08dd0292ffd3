using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	/// <summary>
	/// The HUD menu item that follows the main window; hudMenu_item_id is null until one exists.
	/// </summary>
	public class SpeedKeysValueCell
	{
		public static SpeedKeysValueCell hudMenu_item_id;

		public void HUDMenuMove(CGRect windowFrame, nfloat menuBarHeight)
		{
		}
	}
}
