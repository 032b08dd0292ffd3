/*
 * Callback type that receives only the sender object and returns nothing.
 */
namespace LrSuperKeys
{
    public delegate void ClearSpeedKey(object sender);
}
