// Stand-in for the licensing library the sources name (not served here): only the types and members
// that 003 calls. A licence from this stand-in is never valid, and its licence server always
// refuses, so nothing here can pass a licence check.
namespace LogicNP.CryptoLicensing
{
    public enum LicenseState
    {
        NotLicensed,
        Licensed,
    }

    public class CryptoLicense
    {
        public string LicensedTo { get; private set; } = "";

        public string SerialNumber { get; private set; } = "";

        // No licence is held, so no licensed days remain.
        public int DaysRemaining => 0;

        public LicenseState State => LicenseState.NotLicensed;

        public bool IsCurrent => false;

        // The licence server refuses every request; the licence stays as it was (not licensed).
        public bool DeactivateLicense()
        {
            return false;
        }
    }
}
