/*
 * Declares native Carbon and Core Foundation entry points that together turn a virtual key code
 * into the text the current keyboard layout produces. In the usual sequence,
 * TISCopyCurrentKeyboardInputSource returns the input source, TISGetInputSourceProperty returns
 * its layout data, and CFDataGetBytePtr exposes those bytes. UCKeyTranslate then reads the bytes
 * together with LMGetKbdType. CFRelease frees what was copied or created along the way.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
    public static class TranslateKey
    {
        private const string Carbon = "/System/Library/Frameworks/Carbon.framework/Carbon";
        private static IntPtr kTISPropertyUnicodeKeyLayoutData;

        
        [DllImport(Carbon, EntryPoint = "TISCopyCurrentKeyboardInputSource")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern IntPtr TISCopyCurrentKeyboardInputSource();

        [DllImport(Carbon, EntryPoint = "TISGetInputSourceProperty")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern IntPtr TISGetInputSourceProperty(IntPtr inputSource, IntPtr propertyKey);

        /// <summary>
        /// deadKeyState carries pending dead-key state from one call to the next and starts at 0.
        /// maxStringLength and actualStringLength count UTF-16 units, so the byte buffer needs two
        /// bytes per unit.
        /// </summary>
        [DllImport(Carbon, EntryPoint = "UCKeyTranslate")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern int UCKeyTranslate(
        IntPtr keyLayoutPtr,
        ushort virtualKeyCode,
        uint keyAction,
        uint modifierKeyState,
        uint keyboardType,
        uint keyTranslateOptions,
        ref uint deadKeyState,
        int maxStringLength,
        ref uint actualStringLength,
        [Out] byte[] unicodeString
    );

        [DllImport(Carbon, EntryPoint = "LMGetKbdType")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern int LMGetKbdType();

        /// <summary>
        /// Balances TISCopyCurrentKeyboardInputSource and CFStringCreateWithCString, because under
        /// Core Foundation's create/copy rule the caller owns their results.
        /// </summary>
        [DllImport(Carbon, EntryPoint = "CFRelease")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern void CFRelease(IntPtr cf);

        [DllImport(Carbon, EntryPoint = "CFStringCreateWithCString")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern IntPtr CFStringCreateWithCString(
        IntPtr alloc,
        string cStr,
        int encoding
    );

        /// <summary>
        /// The returned pointer stays valid only as long as its CFData object is alive.
        /// </summary>
        [DllImport(Carbon, EntryPoint = "CFDataGetBytePtr")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static extern IntPtr CFDataGetBytePtr(IntPtr cfData);

    }
}
