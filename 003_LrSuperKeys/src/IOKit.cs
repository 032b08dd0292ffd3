using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
    /// <summary>
    /// Direct P/Invoke into IOKit and ApplicationServices for the input monitoring and
    /// accessibility permission checks.
    /// </summary>
    public static class IOKit
    {
        //IOKIT Wrappers for 10.15 testing - could do this in CSharp

        [DllImport(@"/System/Library/Frameworks/IOKit.framework/IOKit")]
        extern static public IOHIDAccessType IOHIDCheckAccess(IOHIDRequestType requestType);

        /// <summary>
        /// Pass the IOHIDRequestType for the access wanted: 0 to post events, 1 to listen.
        /// </summary>
        [DllImport(@"/System/Library/Frameworks/IOKit.framework/IOKit")]
        extern static public bool IOHIDRequestAccess(IOHIDRequestType requestType);  //0 corrsponds to the "Request Access" scenario, where your app needs to inject events into other processes
                                                                                     //1 corrsponds to the "accessibility" scenario, where your app needs to spy on other processes

        [DllImport(@"/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
        extern static public Boolean AXIsProcessTrustedWithOptions(System.IntPtr options);

        [DllImport(@"/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices")]
        extern static public Boolean AXIsProcessTrusted();
    }

    /// <summary>
    /// Used for IOHIDCheckAccess checking
    /// </summary>
    public enum IOHIDAccessType
    {
        /// <summary>
        /// The values must match the native IOHIDAccessType.
        /// </summary>
        kIOHIDAccessTypeGranted = 0,
        kIOHIDAccessTypeDenied = 1,
        kIOHIDAccessTypeUnknown = 2,
    };

    /// <summary>
    /// Used for IOHIDRequestAccess
    /// </summary>
    public enum IOHIDRequestType : uint
    {
        /// <summary>
        /// The values must match the native IOHIDRequestType and stay uint-sized.
        /// </summary>
        kIOHIDRequestTypePostEvent = 0,
        kIOHIDRequestTypeListenEvent = 1,
    }
}
