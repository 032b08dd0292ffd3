/*
 * Declares the handler signature for events carrying WriteProcessInfoEventArgs, whose Include flag
 * handlers can clear.
 */
namespace CryptoObfuscatorHelper.ExceptionReporting
{
    public delegate void WriteProcessInfoEventHandler(object sender, WriteProcessInfoEventArgs e);
}
