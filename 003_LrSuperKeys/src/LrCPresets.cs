using Foundation;
using System.Collections.Generic;
using System.Timers;
using AppKit;
using CoreWlan;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
    /// <summary>
    /// Receiving flags are true while the plugin is sending preset data. The Completed methods
    /// clear them.
    /// </summary>
    public static class LrCPresets
    {
        public static bool ReceivingAll = false;
        public static bool ReceivingMaskingPresets = false;

        public static List<DevelopPreset> DevelopPresets;
        public static List<string> MaskingPresets;

        /// <summary>
        /// Called by the plugin-side code when all data has arrived, because the UI state cannot be
        /// polled.
        /// </summary>
        public static void CompletedAll()  //updates the UI - we are separating this because we cant actually call / check if we the UI is complete or not
                                           //so LrPresets calls this method when complete
        {
            //all data received so UI is updated - set ready for when its is needed
            ReceivingAll = false; //this is the first entry point for getting new data
        }

        public static void CompletedMaskingPresets()
        {
            ReceivingMaskingPresets = false;
        }
    }
}
