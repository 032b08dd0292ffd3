/*
 * With the command-set GUID, identifies the package's toggle menu command.
 */
namespace LogicNP.CryptoObfuscator {
    internal static class PkgCmdIDList {
        public const uint cmdidEnableCO = 0x100;
    }
}
