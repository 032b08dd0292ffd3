/*
 * Wraps a byte array, keeping the caller's array reference rather than a copy.
 */
namespace CryptoObfuscatorHelper.ExceptionReporting
{
    internal class BinaryDataInfo
    {
        internal byte[] data;

        internal BinaryDataInfo(byte[] data)
        {
            this.data = data;
        }
    }
}
