using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace LrSuperKeys
{
	/// <summary>
	/// Registered as "ShortCutsUIController"; its View is typed as ActionKeysUI.
	/// </summary>
	[Register ("ShortCutsUIController")]
	public class ShortCutsUIController : NSViewController
	{
		public new ActionKeysUI View
		{
			// The cast throws if the nib's root view is not an ActionKeysUI.
			get { return (ActionKeysUI)base.View; }
		}

        #region Constructors

        // Called when created from unmanaged code
        public ShortCutsUIController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ShortCutsUIController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public ShortCutsUIController() : base("ShortCutsUI", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

	}
}
