using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
  /// <summary>
  /// Snapshot of app version, OS, licence, trial and device state. Only the licence state can be
  /// read back (the free edition's cap reads it); the other properties are write-only.
  /// </summary>
  public class LrSKInfo
  {
    private string appVersion;
    private string os;
    private bool isLicensed;
    private bool isTrial;
    private string deviceID;

    /// <summary>
    /// Write-only: there is no getter, so callers cannot read the version back from this object.
    /// </summary>
    public string AppVersion
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        appVersion = value;
      }
    }

    public string OS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        os = value;
      }
    }

    public bool IsLicensed
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return isLicensed;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isLicensed = value;
      }
    }

    public bool IsTrial
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isTrial = value;
      }
    }

    public string DeviceID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        deviceID = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LrSKInfo()
    {
    }
  }
}
