using System.Runtime.CompilerServices;

namespace LrSuperKeys
{
  /// <summary>
  /// Snapshot of app version, OS, licence, trial and device state. Every property is write-only, so
  /// values can be set through it but never read back through it.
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
      }
    }

    public string OS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public bool IsLicensed
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public bool IsTrial
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public string DeviceID
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public LrSKInfo()
    {
    }
  }
}
