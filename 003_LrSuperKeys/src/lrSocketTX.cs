using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace LrSuperKeys
{
  /// <summary>
  /// Send side of the plug-in link, separate from the receive socket. All state is static.
  /// </summary>
  public class lrSocketTX
  {
    private static lrSocketTX.DisconnectedHandler disconnectedHandler;
    private static lrSocketTX.ConnectionEstablishedEventHandler connectionEstablishedHandler;
    /// <summary>
    /// Lets a caller block until the asynchronous connect completes.
    /// </summary>
    private static ManualResetEvent connectDone;
    private static bool _Connected;
    private static Socket txSocket;

    /// <summary>
    /// Raised through a parameterless delegate, so handlers learn only that the link dropped, not
    /// why.
    /// </summary>
    public static event lrSocketTX.DisconnectedHandler Disconnected
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    public static event lrSocketTX.ConnectionEstablishedEventHandler ConnectionEstablished
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    /// <summary>
    /// Read-only to callers; only this class changes it.
    /// </summary>
    public static bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public lrSocketTX()
    {
    }

    /// <summary>
    /// Commands travel as strings over the single static send socket.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SendCommand(string CmdStr)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectTXSocket(int tXPort)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ConnectCallback(IAsyncResult ar)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static lrSocketTX()
    {
    }

    public delegate void ConnectionEstablishedEventHandler();

    public delegate void DisconnectedHandler();
  }
}
