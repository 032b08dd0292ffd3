using AppKit;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Timers;

namespace LrSuperKeys
{
  public partial class MouseHook
  {
    /// <summary>
    /// Public and static, so any component can ask for the next mouse event to be suppressed.
    /// </summary>
    public static bool PreventMouseEvent;
    private static bool _IsHooked;
    private static bool _IsLeftButtonDown;
    private static bool _IsMiddleButtonDown;
    private static bool _IsRightButtonDown;
    private static bool _Enabled;
    private static bool swiping;
    /// <summary>
    /// Accumulates scroll distance while a swipe is in progress.
    /// </summary>
    private static nfloat swipeDistance;
    private static Timer timer;
    /// <summary>
    /// Keeps the native tap callback referenced. The native side holds only a pointer to it, so the
    /// reference must live as long as the tap.
    /// </summary>
    private static CGEvent.CGEventTapCallback callEventTap;
    private static IntPtr data;
    /// <summary>
    /// Handle of the installed event tap. Only one exists because the field is static.
    /// </summary>
    private static CFMachPort eventTap;
    /// <summary>
    /// Times scroll-wheel events, so the gap between successive wheel ticks can be measured.
    /// </summary>
    private static Stopwatch scrollWheelStopWatch;

    public static event Mouse_WheelHandler Mouse_Wheel
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Middle_UpHandler Mouse_Middle_Up
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Move_Handler Mouse_Move
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Left_DownEventHandler Mouse_Left_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Left_UpEventHandler Mouse_Left_Up
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Left_DoubleClickEventHandler Mouse_Left_DoubleClick
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Back_DownEventHandler Mouse_Back_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event Mouse_Forward_DownEventHandler Mouse_Forward_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    /// <summary>
    /// Write-only switch with no getter; the state sits in _Enabled.
    /// </summary>
    public static bool Enabled
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Button states are written from outside with setters only and are not readable here.
    /// </summary>
    public static bool IsLeftButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public static bool IsMiddleButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public static bool IsRightButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MouseHook()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
    }

    /// <summary>
    /// The public instance entry point; it delegates to the static CreateMouseHook and
    /// CreateMouseHookListen.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateMouseHooks()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CreateMouseHook()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CreateMouseHookListen()
    {
    }

    /// <summary>
    /// Takes the raw NSEvent so that swipe distance can be read before scroll handling.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CheckForUserSideSwipe(NSEvent nsEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void PerformScrollEvents(NSEvent nsEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static MouseHook()
    {
    }
  }
}
