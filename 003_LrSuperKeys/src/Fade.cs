/*
 * Two fade directions, numbered by default: FadeIn is 0 and FadeOut is 1.
 */
using AppKit;

namespace LrSuperKeys
{
    public enum Fade
    {
        FadeIn,
        FadeOut,
    }
}
