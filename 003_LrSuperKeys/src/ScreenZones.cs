using AppKit;

namespace LrSuperKeys
{
	/// <summary>
	/// Static holder for the active screen's size and the zone the pointer was last in; subscribers
	/// to ActiveScreenChanged are told when the active screen moves.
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

		static void GetScreenBounds()
		{
		}
	}
}
