using AppKit;
using ApplicationServices;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Timers;

namespace LrSuperKeys
{
  /// <summary>
  /// Global keyboard tap that turns configured keys into speed, increase, decrease and arrow
  /// events. All state is static.
  /// </summary>
  public class KeyboardHook
  {
    /// <summary>
    /// ArrayList is untyped, so entries are not checked as NSKey at compile time.
    /// </summary>
    public static ArrayList RestrictedKeys;
    private static Timer timer;
    private static CFMachPort eventTap;
    public static bool ShiftKeyDown;
    private static bool _IsHooked;
    private static NSKey _CurrentSuperKey;
    /// <summary>
    /// Tracks that a key-down was seen, so a stray key-up without a matching down can be told
    /// apart.
    /// </summary>
    private static bool KeyDownBeforeKeyUp;
    private static bool _Enabled;
    /// <summary>
    /// Public and mutable; any component can change whether key events pass through.
    /// </summary>
    public static bool allowKeyEvents;
    /// <summary>
    /// Set while this class sends its own shortcut, so synthetic events can be told from user
    /// input.
    /// </summary>
    private static bool _sendingKeyboardShortCut;
    /// <summary>
    /// Keyed by NSKey, so it holds at most one pending down event per key. A second down for the
    /// same key must overwrite or be skipped, because Add would throw on a duplicate.
    /// </summary>
    private static Dictionary<NSKey, CGEvent> SuperKeysInDownState;
    private static ToggleLRSKEnabledHandler toggleLRSKEnabledHandler;
    private static SpeedKeyUpHandler speedKeyUpHandler;
    private static IncreaseKeyHandler increaseKeyHandler;
    private static DecreaseKeyHandler decreaseKeyHandler;
    private static ActionActivatedHandler actionActivatedHandler;
    private static CTRLKeyHandler ctrlKeyHandler;
    private static UpArrowHandler upArrowHandler;
    private static DownArrowHandler downArrowHandler;
    private static LeftArrowHandler leftArrowHandler;
    private static RightArrowHandler rightArrowHandler;
    /// <summary>
    /// Keeps the native tap callback referenced for the tap's lifetime, because native code holds
    /// only a pointer to it.
    /// </summary>
    private static CGEvent.CGEventTapCallback callEventTap;
    private static IntPtr data;

    public static bool sendingKeyboardShortCut
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public static event ToggleLRSKEnabledHandler ToggleLRSKEnabled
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
    /// SpeedKeyDown has no backing handler field here, unlike SpeedKeyUp.
    /// </summary>
    public static event SpeedKeyDownHandler SpeedKeyDown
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

    public static event SpeedKeyUpHandler SpeedKeyUp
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

    public static event IncreaseKeyHandler IncreaseKey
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

    public static event DecreaseKeyHandler DecreaseKey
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
    /// Same delegate type as MouseHook.Mouse_Wheel, so one handler can serve both.
    /// </summary>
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

    public static event ActionActivatedHandler ActionActivated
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

    public static event CTRLKeyHandler CTRLKey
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

    public static event UpArrowHandler UpArrow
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

    public static event DownArrowHandler DownArrow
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

    public static event LeftArrowHandler LeftArrow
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

    public static event RightArrowHandler RightArrow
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
    /// Write-only; there is no getter to query key state.
    /// </summary>
    public static bool IsKeyDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Read-only outside the class; it reports the key held in _CurrentSuperKey.
    /// </summary>
    public static NSKey CurrentSuperKey { [MethodImpl(MethodImplOptions.NoInlining)] get; }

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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyboardHook()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
    }

    public static bool ActionKeyDown { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    /// <summary>
    /// Static, so calling it again acts on the same single eventTap field.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CreateKeyboardHook()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static KeyboardHook()
    {
      // The helper starts enabled (see the status menu).
      _Enabled = true;
    }
  }
}
