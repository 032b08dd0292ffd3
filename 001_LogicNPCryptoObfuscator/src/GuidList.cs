/*
 * Holds GUID constants; the command-set Guid, with a command ID, identifies the menu command that
 * the package registers.
 */
#region

using System;

#endregion

namespace LogicNP.CryptoObfuscator {
    internal static class GuidList {
        /// <summary>
        /// Same value as the package class's Guid attribute.
        /// </summary>
        public const string guidCOpkgString = "67B9A8B8-1F4C-45d2-8C73-A8FC427C0E57";
        public const string guidCOPkgCmdSetString = "139614B9-1275-4d10-B53D-CBC73EB9D8BB";
        public static readonly Guid guidCOPkgCmdSet = new Guid(guidCOPkgCmdSetString);
    }
}
