using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Timers;

namespace LrSuperKeys
{
  /// <summary>
  /// Receive side of the plug-in link. All state is static, so only one receive socket exists per
  /// process.
  /// </summary>
  public class lrSocketRX
  {
    private static lrSocketRX.CommandReceivedEventHandler commandReceivedHandler;
    private static lrSocketRX.ConnectionEstablishedEventHandler connectionEstablishedHandler;
    /// <summary>
    /// Signals completion of the asynchronous connect so a waiting thread can proceed.
    /// </summary>
    private static ManualResetEvent connectDone;
    private static ManualResetEvent receiveDone;
    private static string response;
    /// <summary>
    /// Only one static socket exists; a second connect replaces what this field refers to.
    /// </summary>
    private static Socket rxSocket;
    private static bool _Connected;
    /// <summary>
    /// Stopwatch and timer together measure how long a reply has been awaited.
    /// </summary>
    private static Stopwatch timeoutStopWatch;
    private static System.Timers.Timer timeOutTimer;
    private static int _rxPort;
    private static bool _ExpectingPacket;
    public static string ackString;

    public static event lrSocketRX.CommandReceivedEventHandler CommandReceived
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

    public static event lrSocketRX.ConnectionEstablishedEventHandler ConnectionEstablished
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
    /// Read-only to callers; only this class changes the connection flag.
    /// </summary>
    public static bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    /// <summary>
    /// Write-only flag telling the receiver whether a packet is awaited.
    /// </summary>
    public static bool ExpectingPacket
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static lrSocketRX()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void TimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectRXSocket(int rXPort)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ConnectCallback(IAsyncResult ar)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Receive(Socket client)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ReceiveCallback(IAsyncResult ar)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public lrSocketRX()
    {
    }

    /// <summary>
    /// Handlers receive the incoming command as a string.
    /// </summary>
    public delegate void CommandReceivedEventHandler(string msg);

    public delegate void ConnectionEstablishedEventHandler();

    /// <summary>
    /// Per-read state passed through the asynchronous receive calls. Because BufferSize is a
    /// separate field, it can disagree with the actual buffer length.
    /// </summary>
    public class StateObject
    {
      public Socket workSocket;
      public int BufferSize;
      public byte[] buffer;
      public StringBuilder sb;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public StateObject()
      {
      }
    }
  }
}
