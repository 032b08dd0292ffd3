/*
 * Callback type that takes no arguments and returns nothing.
 */
namespace LrSuperKeys
{
    public delegate void CTRLKeyHandler();
}
