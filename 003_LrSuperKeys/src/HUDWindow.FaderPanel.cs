// Left out of the build (see LrSuperKeys.csproj): an older FaderPanel. Its base (NSPanel) and
// every member collide with FaderPanel.cs, which is the one built; what this one adds (creating
// tmrFade with its Elapsed handler) FaderPanel.cs does in its constructor.
using System;
using System.Timers;
using AppKit;

namespace LrSuperKeys
{
    [Register("FaderPanel")]
    public partial class FaderPanel : NSPanel
    {
        private System.Timers.Timer tmrFade;

        public nfloat MaxOpacity { get; set; }

        public bool DelayFadeIN { get; set; }

        public void FadeIn()
        {
            return; //dont do it anymore because it messes up accesibility focus
        }


        /// <summary>
        /// Returns without fading when AlphaValue is already at or above the opacity setting.
        /// </summary>
        public void FadeOut(bool ReturnFocusToLR)
        {
            if(AlphaValue>= HUDOpcitySettingValue)
                return; //dont do it anymore causes problems with accessibility itnerop

            //Free up the time to write the new item to HUD and overwrite it without screening

            tmrFade = new System.Timers.Timer(10);
            tmrFade.Elapsed += tmrFade_Tick;
            tmrFade.Start();
        }

        public void DisplayAndFadeOut()
        {
            //theres nothing special here so just force on and start fadeout
            //presumes it must be visible but starts fading from the settings
            //value for transparency
            
            tmrFade = new Timer(10);
            tmrFade.Elapsed += tmrFade_Tick;
            tmrFade.Start();
        }

        private void tmrFade_Tick(object sender, ElapsedEventArgs e)
        {           
            // Drops 0.01 per tick, so from 1.0 the fade takes about 100 ticks, roughly one second.
            AlphaValue = AlphaValue -(nfloat) 0.01; //step in 10 ms over 1 seconds (.1 = 1 second)

            if (AlphaValue <= 0)
            {
                // The timer stops once alpha reaches zero.
                IsVisible = false;
                tmrFade.Stop();
            }
        }
    }
}
