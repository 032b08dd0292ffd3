using AppKit;

namespace LrSuperKeys
{
	/// <summary>
	/// Measures the main screen once, in the static constructor, and splits its width into four
	/// equal zones. The mouse-move handler in SpeedKeys keeps PreviousScreenZone up to date.
	/// </summary>
	public static class ScreenZones
	{
		public delegate void ActiveScreenChangedHandler();

		public static event ActiveScreenChangedHandler ActiveScreenChanged;

		public static int screenWidth;
		public static int screenHeight;
		public static int screenWorkingHeight;
		public static int screenBoundX;
		public static int screenBoundY;

		public static int ZoneWidth;
		public static int PreviousScreenZone;

		private static NSScreen PreviousActiveScreen;

		static ScreenZones()
		{
			// -1 matches no real zone, so the first mouse move always counts as a zone change.
			PreviousScreenZone = -1;
			GetScreenBounds();
		}

		/// <summary>
		/// The main screen, split into one zone per HSL option (Hue, Sat, Lum, BW).
		/// </summary>
		static void GetScreenBounds()
		{
			var frame = NSScreen.MainScreen.Frame;
			var visible = NSScreen.MainScreen.VisibleFrame;
			screenWidth = (int)frame.Width;
			screenHeight = (int)frame.Height;
			screenWorkingHeight = (int)visible.Height;
			screenBoundX = (int)frame.X;
			screenBoundY = (int)frame.Y;
			// Integer division: a 1440-point-wide screen gives zones 360 wide, so x = 800 falls in
			// zone 2.
			ZoneWidth = screenWidth / 4;
		}
	}
}
