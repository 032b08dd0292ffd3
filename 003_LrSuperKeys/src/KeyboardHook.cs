/*
 * Installs a session-wide tap for key downs, key ups and modifier changes on the main run loop and
 * turns them into the helper's events. The callback tries these in order: the speed-menu key, the
 * held speed keys and the action speed key, the increase, decrease and arrow keys of the speed key
 * being held, and then action keys with their modifier. A key matched by any of these is
 * swallowed, and every other key reaches the focused application. Calls share the set of held
 * keys, the current speed key and the shift state.
 */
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
  public class KeyboardHook
  {
    public static ArrayList RestrictedKeys;
    private static Timer timer;
    private static CFMachPort eventTap;
    /// <summary>
    /// Refreshed from every event that gets past the enabled and self-sent checks, modifier changes
    /// included. It also makes Shift the action modifier when nothing stronger is held.
    /// </summary>
    public static bool ShiftKeyDown;
    private static bool _IsHooked;
    /// <summary>
    /// The last speed key pressed down, never the action speed key. It keeps its value after the
    /// key is released, so the stepping branch first checks that it is still in
    /// SuperKeysInDownState.
    /// </summary>
    private static NSKey _CurrentSuperKey;
    private static bool KeyDownBeforeKeyUp;
    /// <summary>
    /// While false, the callback passes every event on untouched and updates no state.
    /// </summary>
    private static bool _Enabled;
    public static bool allowKeyEvents;
    /// <summary>
    /// Set true by MacSendShortCut around the events it posts, so those events pass through and are
    /// not taken for the user's own keys.
    /// </summary>
    private static bool _sendingKeyboardShortCut;
    /// <summary>
    /// Maps each held speed key, and the action speed key, to the event of its first key down.
    /// Auto-repeat key downs find the key already present, so SpeedKeyDown is raised once per
    /// press.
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
    private static SpeedKeyDownHandler speedKeyDownHandler;
    private static Mouse_WheelHandler mouse_WheelHandler;
    /// <summary>
    /// Held in a static field so the delegate handed to the native tap stays referenced and is not
    /// collected while the tap can still call it.
    /// </summary>
    private static CGEvent.CGEventTapCallback callEventTap;
    private static IntPtr data;

    public static bool sendingKeyboardShortCut
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _sendingKeyboardShortCut = value;
      }
    }

    /// <summary>
    /// Each event adds to or removes from its own private delegate field. The callback invokes that
    /// field with ?., so an event without handlers is simply skipped.
    /// </summary>
    public static event ToggleLRSKEnabledHandler ToggleLRSKEnabled
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        toggleLRSKEnabledHandler = (ToggleLRSKEnabledHandler) Delegate.Combine(toggleLRSKEnabledHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        toggleLRSKEnabledHandler = (ToggleLRSKEnabledHandler) Delegate.Remove(toggleLRSKEnabledHandler, value);
      }
    }

    public static event SpeedKeyDownHandler SpeedKeyDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        speedKeyDownHandler = (SpeedKeyDownHandler) Delegate.Combine(speedKeyDownHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        speedKeyDownHandler = (SpeedKeyDownHandler) Delegate.Remove(speedKeyDownHandler, value);
      }
    }

    public static event SpeedKeyUpHandler SpeedKeyUp
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        speedKeyUpHandler = (SpeedKeyUpHandler) Delegate.Combine(speedKeyUpHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        speedKeyUpHandler = (SpeedKeyUpHandler) Delegate.Remove(speedKeyUpHandler, value);
      }
    }

    public static event IncreaseKeyHandler IncreaseKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        increaseKeyHandler = (IncreaseKeyHandler) Delegate.Combine(increaseKeyHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        increaseKeyHandler = (IncreaseKeyHandler) Delegate.Remove(increaseKeyHandler, value);
      }
    }

    public static event DecreaseKeyHandler DecreaseKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        decreaseKeyHandler = (DecreaseKeyHandler) Delegate.Combine(decreaseKeyHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        decreaseKeyHandler = (DecreaseKeyHandler) Delegate.Remove(decreaseKeyHandler, value);
      }
    }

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

    public static event ActionActivatedHandler ActionActivated
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        actionActivatedHandler = (ActionActivatedHandler) Delegate.Combine(actionActivatedHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        actionActivatedHandler = (ActionActivatedHandler) Delegate.Remove(actionActivatedHandler, value);
      }
    }

    public static event CTRLKeyHandler CTRLKey
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        ctrlKeyHandler = (CTRLKeyHandler) Delegate.Combine(ctrlKeyHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        ctrlKeyHandler = (CTRLKeyHandler) Delegate.Remove(ctrlKeyHandler, value);
      }
    }

    public static event UpArrowHandler UpArrow
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        upArrowHandler = (UpArrowHandler) Delegate.Combine(upArrowHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        upArrowHandler = (UpArrowHandler) Delegate.Remove(upArrowHandler, value);
      }
    }

    public static event DownArrowHandler DownArrow
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        downArrowHandler = (DownArrowHandler) Delegate.Combine(downArrowHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        downArrowHandler = (DownArrowHandler) Delegate.Remove(downArrowHandler, value);
      }
    }

    public static event LeftArrowHandler LeftArrow
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        leftArrowHandler = (LeftArrowHandler) Delegate.Combine(leftArrowHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        leftArrowHandler = (LeftArrowHandler) Delegate.Remove(leftArrowHandler, value);
      }
    }

    public static event RightArrowHandler RightArrow
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        rightArrowHandler = (RightArrowHandler) Delegate.Combine(rightArrowHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        rightArrowHandler = (RightArrowHandler) Delegate.Remove(rightArrowHandler, value);
      }
    }

    public static bool IsKeyDown
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        KeyDownBeforeKeyUp = value;
      }
    }

    public static NSKey CurrentSuperKey { [MethodImpl(MethodImplOptions.NoInlining)] get { return _CurrentSuperKey; } }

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

    /// <summary>
    /// The action speed key is held: the modifier of the action keys.
    /// </summary>
    public static bool ActionKeyDown { [MethodImpl(MethodImplOptions.NoInlining)] get { return Enum.TryParse(LrCommands.ActionSpeedKey, out NSKey key) && SuperKeysInDownState.ContainsKey(key); } }

    /// <summary>
    /// Empties the held-key set first, so no key recorded before the tap was created stays held.
    /// The tap goes at the head of the session chain, so this callback sees keys before later taps
    /// and can swallow them. The source is added in the common modes, so it keeps firing during
    /// menu tracking and modal loops.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CreateKeyboardHook()
    {
      SuperKeysInDownState.Clear();
      eventTap = CGEvent.CreateTap(CGEventTapLocation.Session, CGEventTapPlacement.HeadInsert, CGEventTapOptions.Default,
        CGEventMask.KeyDown | CGEventMask.KeyUp | CGEventMask.FlagsChanged, callEventTap, data);
      CFRunLoop.Main.AddSource(eventTap.CreateRunLoopSource(), CFRunLoop.ModeCommon);
      CGEvent.TapEnable(eventTap);
      _IsHooked = true;
    }

    /// <summary>
    /// A stored key (an NSKey name, or its code) is this key.
    /// </summary>
    public static bool IsKey(string keyName, NSKey key)
    {
      // The empty string stored for an unbound key, or any name that is no NSKey member, parses
      // false, so it matches no key.
      return Enum.TryParse(keyName, out NSKey named) && named == key;
    }

    /// <summary>
    /// The tap: returns the event to pass it on, IntPtr.Zero to swallow it.
    /// </summary>
    static IntPtr KeyboardTapCallback(IntPtr proxy, CGEventType type, IntPtr eventRef, IntPtr userInfo)
    {
      var keyEvent = new CGEvent(eventRef);
      // Disabled, or the helper's own shortcut (marked with this process's id): passed untouched.
      if (!_Enabled || _sendingKeyboardShortCut || keyEvent.GetLongValueField(CGEventField.EventSourceUserData) == Environment.ProcessId)
        return eventRef;
      ShiftKeyDown = (keyEvent.Flags & CGEventFlags.Shift) != 0;
      // Modifier changes only feed ShiftKeyDown and are never swallowed, so the focused
      // application keeps its own modifier state.
      if (type == CGEventType.FlagsChanged)
        return eventRef;

      var key = (NSKey) keyEvent.GetLongValueField(CGEventField.KeyboardEventKeycode);
      // The tap mask admits only key downs, key ups and modifier changes, and modifier changes
      // have already returned, so anything not a key down is a key up.
      bool down = type == CGEventType.KeyDown;
      // The speed-menu key brings the control panel up or puts it away.
      if (IsKey(LrCommands.SpeedMenuKey, key))
      {
        // A held key auto-repeats its key down. SuperMenuKeyDown lets only the first down of a
        // press toggle the window, and the up clears it.
        if (down && !SpeedKeys.SuperMenuKeyDown)
          LrSuperKeysApp.ToggleSpeedMenuWindow();
        SpeedKeys.SuperMenuKeyDown = down;
        return IntPtr.Zero;
      }
      // Speed keys and the action speed key are held: the first down is kept until the key is up.
      if (IsKey(LrCommands.ActionSpeedKey, key) || LrCommands.SuperKeys.Exists(k => IsKey(k.superKey, key)))
      {
        // Only the first down of a press is recorded; repeats and the matching up are swallowed
        // too. An up with no recorded down, such as a key already held when the tap was created,
        // raises nothing because Remove returns false.
        if (down && !SuperKeysInDownState.ContainsKey(key))
        {
          SuperKeysInDownState[key] = keyEvent;
          // The action speed key is only recorded. ActionKeyDown finds it in the dictionary, and
          // it raises neither SpeedKeyDown nor SpeedKeyUp.
          if (!IsKey(LrCommands.ActionSpeedKey, key))
          {
            _CurrentSuperKey = key;
            speedKeyDownHandler?.Invoke(key, keyEvent.Location);
          }
        }
        else if (!down && SuperKeysInDownState.Remove(key) && !IsKey(LrCommands.ActionSpeedKey, key))
          speedKeyUpHandler?.Invoke(key);
        return IntPtr.Zero;
      }

      // While a speed key is held: its increase and decrease keys, and the arrows.
      if (SuperKeysInDownState.ContainsKey(_CurrentSuperKey))
      {
        var speedKey = LrCommands.SuperKeys.Find(k => IsKey(k.superKey, _CurrentSuperKey));
        // Increase and decrease keys are tried before the arrows. With the default bindings,
        // holding E (Exposure) and pressing Equal raises IncreaseKey for E, and Minus raises
        // DecreaseKey for E. An arrow raises its arrow event whichever speed key is held.
        System.Action step = IsKey(speedKey.IncreaseKey, key) ? () => increaseKeyHandler?.Invoke(_CurrentSuperKey)
          : IsKey(speedKey.DecreaseKey, key) ? () => decreaseKeyHandler?.Invoke(_CurrentSuperKey)
          : key == NSKey.UpArrow ? () => upArrowHandler?.Invoke()
          : key == NSKey.DownArrow ? () => downArrowHandler?.Invoke()
          : key == NSKey.LeftArrow ? () => leftArrowHandler?.Invoke()
          : key == NSKey.RightArrow ? () => rightArrowHandler?.Invoke()
          : null;
        if (step != null)
        {
          // Repeats arrive as downs, so holding the increase key steps once per repeat. The up is
          // swallowed without calling anything.
          if (down)
            step();
          return IntPtr.Zero;
        }
      }

      // An action key with its modifier.
      var flags = keyEvent.Flags;
      // Precedence runs action speed key, Command, Option, Control, then Shift. With Command and
      // Shift both down the modifier is Command, and with the action speed key held the Command
      // flag is ignored.
      var modifier = ActionKeyDown ? ModifierKeyTypes.ActionKey
        : (flags & CGEventFlags.Command) != 0 ? ModifierKeyTypes.Command
        : (flags & CGEventFlags.Alternate) != 0 ? ModifierKeyTypes.Option
        : (flags & CGEventFlags.Control) != 0 ? ModifierKeyTypes.Control
        : ShiftKeyDown ? ModifierKeyTypes.Shift : ModifierKeyTypes.None;
      // When ActionClass.Find returns an action, the key's down and up are both swallowed and only
      // the down raises ActionActivated. A key with no action for this modifier passes on.
      if (ActionClass.Find(key, modifier) != null)
      {
        if (down)
          actionActivatedHandler?.Invoke(key, modifier);
        return IntPtr.Zero;
      }
      return eventRef;
    }

    /// <summary>
    /// Binds the callback before CreateKeyboardHook can hand it to the tap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static KeyboardHook()
    {
      // The helper starts enabled (see the status menu).
      _Enabled = true;
      SuperKeysInDownState = new Dictionary<NSKey, CGEvent>();
      callEventTap = KeyboardTapCallback;
    }
  }
}
