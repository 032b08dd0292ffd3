/*
 * Watches mouse buttons, pointer moves and the scroll wheel session-wide and raises the helper's
 * mouse events. CreateMouseHooks installs two taps. The active one sits at the head of the chain
 * for the left and other buttons, moves and left drags; its callback records button state and can
 * drop a single event. The listen-only one sits at the end of the chain and turns vertical
 * scrolling into wheel-up or wheel-down events. Both do nothing while Enabled is false, and the
 * static constructor binds the active tap's callback before CreateMouseHook uses it.
 */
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
    /// One-shot: the next event the active tap sees while enabled is dropped and the flag cleared.
    /// While Enabled is false it stays pending.
    /// </summary>
    public static bool PreventMouseEvent;
    private static bool _IsHooked;
    private static bool _IsLeftButtonDown;
    private static bool _IsMiddleButtonDown;
    private static bool _IsRightButtonDown;
    private static bool _Enabled;
    private static bool swiping;
    private static nfloat swipeDistance;
    private static Timer timer;
    /// <summary>
    /// Held statically so the delegate given to the native tap is not collected while the tap can
    /// still call it.
    /// </summary>
    private static CGEvent.CGEventTapCallback callEventTap;
    private static IntPtr data;
    private static CFMachPort eventTap;
    private static Stopwatch scrollWheelStopWatch;
    private static Mouse_WheelHandler mouse_WheelHandler;
    private static Mouse_Middle_UpHandler mouse_Middle_UpHandler;
    private static Mouse_Move_Handler mouse_MoveHandler;
    private static Mouse_Left_DownEventHandler mouse_Left_DownHandler;
    private static Mouse_Left_UpEventHandler mouse_Left_UpHandler;
    private static Mouse_Left_DoubleClickEventHandler mouse_Left_DoubleClickHandler;
    private static Mouse_Back_DownEventHandler mouse_Back_DownHandler;
    private static Mouse_Forward_DownEventHandler mouse_Forward_DownHandler;

    /// <summary>
    /// Each event adds to or removes from its own private delegate field. Raising goes through ?.,
    /// so an event with no handlers is skipped.
    /// </summary>
    public static event Mouse_WheelHandler Mouse_Wheel
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_WheelHandler = (Mouse_WheelHandler) Delegate.Combine(mouse_WheelHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_WheelHandler = (Mouse_WheelHandler) Delegate.Remove(mouse_WheelHandler, value);
      }
    }

    public static event Mouse_Middle_UpHandler Mouse_Middle_Up
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Middle_UpHandler = (Mouse_Middle_UpHandler) Delegate.Combine(mouse_Middle_UpHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Middle_UpHandler = (Mouse_Middle_UpHandler) Delegate.Remove(mouse_Middle_UpHandler, value);
      }
    }

    public static event Mouse_Move_Handler Mouse_Move
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_MoveHandler = (Mouse_Move_Handler) Delegate.Combine(mouse_MoveHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_MoveHandler = (Mouse_Move_Handler) Delegate.Remove(mouse_MoveHandler, value);
      }
    }

    public static event Mouse_Left_DownEventHandler Mouse_Left_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Left_DownHandler = (Mouse_Left_DownEventHandler) Delegate.Combine(mouse_Left_DownHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Left_DownHandler = (Mouse_Left_DownEventHandler) Delegate.Remove(mouse_Left_DownHandler, value);
      }
    }

    public static event Mouse_Left_UpEventHandler Mouse_Left_Up
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Left_UpHandler = (Mouse_Left_UpEventHandler) Delegate.Combine(mouse_Left_UpHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Left_UpHandler = (Mouse_Left_UpEventHandler) Delegate.Remove(mouse_Left_UpHandler, value);
      }
    }

    public static event Mouse_Left_DoubleClickEventHandler Mouse_Left_DoubleClick
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Left_DoubleClickHandler = (Mouse_Left_DoubleClickEventHandler) Delegate.Combine(mouse_Left_DoubleClickHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Left_DoubleClickHandler = (Mouse_Left_DoubleClickEventHandler) Delegate.Remove(mouse_Left_DoubleClickHandler, value);
      }
    }

    public static event Mouse_Back_DownEventHandler Mouse_Back_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Back_DownHandler = (Mouse_Back_DownEventHandler) Delegate.Combine(mouse_Back_DownHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Back_DownHandler = (Mouse_Back_DownEventHandler) Delegate.Remove(mouse_Back_DownHandler, value);
      }
    }

    public static event Mouse_Forward_DownEventHandler Mouse_Forward_Down
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        mouse_Forward_DownHandler = (Mouse_Forward_DownEventHandler) Delegate.Combine(mouse_Forward_DownHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        mouse_Forward_DownHandler = (Mouse_Forward_DownEventHandler) Delegate.Remove(mouse_Forward_DownHandler, value);
      }
    }

    public static bool Enabled
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _Enabled;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _Enabled = value;
      }
    }

    /// <summary>
    /// Settable from outside; the callback overwrites it at the next left press or release.
    /// </summary>
    public static bool IsLeftButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _IsLeftButtonDown;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _IsLeftButtonDown = value;
      }
    }

    public static bool IsMiddleButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _IsMiddleButtonDown;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _IsMiddleButtonDown = value;
      }
    }

    public static bool IsRightButtonDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _IsRightButtonDown;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _IsRightButtonDown = value;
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
    /// The active tap is created first, then the wheel listener. Each is added to the main run loop
    /// in the common modes, so it keeps firing during menu tracking and modal loops.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateMouseHooks()
    {
      CreateMouseHook();
      CreateMouseHookListen();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CreateMouseHook()
    {
      // Right-button and wheel events are outside this mask; the wheel reaches the listen tap
      // instead.
      eventTap = CGEvent.CreateTap(CGEventTapLocation.Session, CGEventTapPlacement.HeadInsert, CGEventTapOptions.Default,
        CGEventMask.LeftMouseDown | CGEventMask.LeftMouseUp | CGEventMask.MouseMoved | CGEventMask.LeftMouseDragged
        | CGEventMask.OtherMouseDown | CGEventMask.OtherMouseUp, callEventTap, data);
      CFRunLoop.Main.AddSource(eventTap.CreateRunLoopSource(), CFRunLoop.ModeCommon);
      CGEvent.TapEnable(eventTap);
      _IsHooked = true;
    }

    /// <summary>
    /// The wheel is only listened to; it reaches the editor as well.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CreateMouseHookListen()
    {
      // As a listen-only tap at the end of the chain, it sees scrolling after the active taps and
      // cannot drop it. The event becomes an NSEvent so PerformScrollEvents can read DeltaY and
      // the window location.
      var listenTap = CGEvent.CreateTap(CGEventTapLocation.Session, CGEventTapPlacement.TailAppend, CGEventTapOptions.ListenOnly,
        CGEventMask.ScrollWheel, (proxy, type, eventRef, userInfo) =>
        {
          if (_Enabled)
            PerformScrollEvents(NSEvent.EventWithCGEvent(eventRef));
          return eventRef;
        }, data);
      CFRunLoop.Main.AddSource(listenTap.CreateRunLoopSource(), CFRunLoop.ModeCommon);
    }

    /// <summary>
    /// The tap: buttons (2 middle, 3 back, 4 forward), moves and drags.
    /// </summary>
    static IntPtr MouseTapCallback(IntPtr proxy, CGEventType type, IntPtr eventRef, IntPtr userInfo)
    {
      // While disabled, every event passes on and the button flags are not updated.
      if (!_Enabled)
        return eventRef;
      if (PreventMouseEvent)
      {
        // Cleared before the return, so only this one event is dropped, whatever its type.
        PreventMouseEvent = false;
        return IntPtr.Zero;
      }
      var mouseEvent = new CGEvent(eventRef);
      var location = mouseEvent.Location;
      // Read for every event but used only in the other-button cases.
      long button = mouseEvent.GetLongValueField(CGEventField.MouseEventButtonNumber);
      switch (type)
      {
        case CGEventType.LeftMouseDown:
          _IsLeftButtonDown = true;
          // Click state counts quick successive clicks: 2 raises DoubleClick instead of Down,
          // while a single click or a third click raises Down. The left flag is set either way.
          if (mouseEvent.GetLongValueField(CGEventField.MouseEventClickState) == 2)
            mouse_Left_DoubleClickHandler?.Invoke(location);
          else
            mouse_Left_DownHandler?.Invoke(location);
          break;
        case CGEventType.LeftMouseUp:
          _IsLeftButtonDown = false;
          mouse_Left_UpHandler?.Invoke(location);
          break;
        // Dragging with the left button held raises the same move event as a plain move.
        case CGEventType.MouseMoved:
        case CGEventType.LeftMouseDragged:
          mouse_MoveHandler?.Invoke(location);
          break;
        case CGEventType.OtherMouseDown:
          // A middle press sets the flag, and presses of other buttons leave it as it was; only a
          // middle release clears it.
          _IsMiddleButtonDown = button == 2 || _IsMiddleButtonDown;
          if (button == 3)
            mouse_Back_DownHandler?.Invoke(location);
          else if (button == 4)
            mouse_Forward_DownHandler?.Invoke(location);
          break;
        case CGEventType.OtherMouseUp:
          // Only a middle release raises an event; back and forward releases pass on silently.
          if (button == 2)
          {
            _IsMiddleButtonDown = false;
            mouse_Middle_UpHandler?.Invoke(location);
          }
          break;
      }
      // Every event except the one PreventMouseEvent drops reaches the applications behind this
      // tap.
      return eventRef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void CheckForUserSideSwipe(NSEvent nsEvent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void PerformScrollEvents(NSEvent nsEvent)
    {
      // Positive DeltaY gives WheelUp and negative gives WheelDown, so DeltaY 1.5 gives WheelUp. A
      // purely sideways scroll has DeltaY 0 and raises nothing.
      if (nsEvent.DeltaY != 0)
        mouse_WheelHandler?.Invoke(nsEvent.LocationInWindow, nsEvent.DeltaY > 0 ? Wheel_Direction.WheelUp : Wheel_Direction.WheelDown);
    }

    /// <summary>
    /// Starts enabled, and binds the callback before CreateMouseHook passes it to the tap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static MouseHook()
    {
      _Enabled = true;
      callEventTap = MouseTapCallback;
    }
  }
}
