using System;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace LrSuperKeys
{
	[Register("FaderPanel")]
	public partial class FaderPanel : NSWindow
	{
		public delegate void DrawView_Handler (CGContext ctx);
		#region Locals
		bool _fade;
		nfloat _fadeMultiplier;
		int _sleepHUDSeconds = 7;
		// No fade step before this time (the hold of DisplayAndFadeOut).
		DateTime _fadeFrom;
		Timer tmrFade;
		#endregion Locals
		#region Events
		public event DrawView_Handler DrawView;
		#endregion Events

		#region Constructors

		/// <summary>
		/// The fade timer runs for the panel's lifetime; a tick fades only while _fade is set.
		/// </summary>
		public FaderPanel ()
		{
			tmrFade = new Timer(100);
			tmrFade.Elapsed += tmrFade_Tick;
			tmrFade.Start();
		}

		#endregion Constructors

		#region Methods

		public void RaiseDrawViewEvent (CGContext ctx)
		{
		}

		public void RedrawViewArea ()
		{
		}

		void tmrFade_Tick(object sender, ElapsedEventArgs e)
		{
			// The Timer fires on a pool thread, and window alpha and shadow must be changed on the
			// main thread.
			BeginInvokeOnMainThread(() =>
			{
				InvalidateShadow();
				if (_fade && DateTime.UtcNow >= _fadeFrom)
					DoFade();
			});
		}
		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			var cposition = ContentView.ConvertRectToView(ContentView.Frame, ContentView.Superview).Location;
			foreach (var item in ContentView.Superview.Subviews)
            {
				Console.WriteLine(item);
            }
		}
		public bool HandleMoving { set;  get; }
		public string SavePosPrefName { set; get; }
		public nfloat MaxOpacity { set; get; }

		bool _delayFadeIN;
		public bool DelayFadeIN
		{
			set
			{
				_delayFadeIN = value;
			}
		}

		public void FadeIn()
		{
			var cposition = ContentView.ConvertRectToView(ContentView.Frame, ContentView.Superview);
			if (HandleMoving)
			{
				// Moves the mouse away if the panel spans the mouse X, so the pointer entering the
				// panel cannot cancel the fade.
				if (cposition.Right >= DockSpeed.Instance.LrScreenHUDMouse.X && cposition.X <= DockSpeed.Instance.LrScreenHUDMouse.X)
				{
					// attempt to move the mouse out the way of the panel, if the mouse enters the panel it will cause the FadeOut to cancel the fade effect
					// needed for Revel because barrel moves the mouse back over the panel before it fades out...possibly to keep the point of focus with the mouse point
					DockSpeed.Instance.MoveLrHUDMouseToLeftOfHUDPoint((float)cposition.X);
				}
			}

			// Resetting the multiplier to 1 and clearing _fade stops any fade-out already in
			// progress.
			_fadeMultiplier = 1;
			_fade = false;

			if (_delayFadeIN)
			{
				AlphaValue = MaxOpacity;
				OrderFront(this);
			}
			else
				tmrFade.Interval = 20;
		}

		public void FadeOut(bool ReturnFocusToLR)
		{
			AcceptsMouseMovedEvents = false;
			// The hold time before fading, used by DisplayAndFadeOut, is reset to 7 seconds.
			_sleepHUDSeconds = 7;

			var cposition = ContentView.ConvertRectToView(ContentView.Frame, ContentView.Superview).Location;

			if (HandleMoving)
			{
				if (DockSpeed.Instance.LrScreenHUDMouse.X >= cposition.X && DockSpeed.Instance.LrScreenHUDMouse.X <= cposition.X + ContentView.Frame.Width)
				{
					// attempt to move the mouse out the way of the panel, if the mouse enters the panel it will cause the FadeOut to cancel the fade effect
					// needed for Revel because barrel moves the mouse back over the panel before it fades out...possibly to keep the point of focus with the mouse point
					DockSpeed.Instance.MoveLrHUDMouseToLeftOfHUDPoint((float)cposition.X);
				}
				
				if (ReturnFocusToLR)
				{
					// return focus back to Lightroom app if possible
					DockSpeed.Instance.RestoreLR();
				}
			}

			// A 0.1 ms interval makes ticks as fast as the timer allows; each tick then runs one
			// fade step on the main thread.
			tmrFade.Interval = 0.1;
			_fadeFrom = DateTime.MinValue;
			_fade = true;
		}

		public void DisplayAndFadeOut()
        {
			OrderFront(this);
			// The panel is held fully visible for _sleepHUDSeconds seconds (the ticks, one already on
			// its way too, wait until then), then the ticks fade it.
			_fadeFrom = DateTime.UtcNow.AddSeconds(_sleepHUDSeconds);
			tmrFade.Interval = 100;
			_fade = true;
		}

		void DoFade()
        {
			float HUDFadeOutRate = DockSpeed.Instance.HUDFadeOutRate;

			// A multiplier of 0 means the fade has finished or not yet started, so a tick does
			// nothing.
			if (_fadeMultiplier != 0)
			{
				// The step is HUDFadeOutRate minus the previous step plus 2, but never below 0.05.
				// Example: rate 0 and previous step 1 gives 1; rate -2.5 with previous 1 gives
				// 0.05.
				if (((HUDFadeOutRate - _fadeMultiplier + 2)) < 0.1)
				{
					_fadeMultiplier = (nfloat)0.05;
				}
				else
				{
					_fadeMultiplier = HUDFadeOutRate - _fadeMultiplier + 2;
				}

				// Once the next step would reach zero, alpha is clamped to 0, the panel is hidden
				// and the timer drops to 100 ms.
				if ((AlphaValue - _fadeMultiplier) <= 0.0)
				{
					AlphaValue = 0.0f;
					_fade = false;
					_fadeMultiplier = 0;
					tmrFade.Interval = 100;
					OrderOut(this);
				}
				else
				{
					AlphaValue -= _fadeMultiplier;
				}
                DockSpeed.Instance.ReportHUDOpacityLevel(AlphaValue);
			}
		}

		#endregion Methods
	}
}
