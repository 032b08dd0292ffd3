using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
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
        disconnectedHandler = (lrSocketTX.DisconnectedHandler) Delegate.Combine(disconnectedHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        disconnectedHandler = (lrSocketTX.DisconnectedHandler) Delegate.Remove(disconnectedHandler, value);
      }
    }

    public static event lrSocketTX.ConnectionEstablishedEventHandler ConnectionEstablished
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        connectionEstablishedHandler = (lrSocketTX.ConnectionEstablishedEventHandler) Delegate.Combine(connectionEstablishedHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        connectionEstablishedHandler = (lrSocketTX.ConnectionEstablishedEventHandler) Delegate.Remove(connectionEstablishedHandler, value);
      }
    }

    /// <summary>
    /// Read-only to callers; only this class changes it.
    /// </summary>
    public static bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Connected; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public lrSocketTX()
    {
    }

    /// <summary>
    /// Commands travel as strings over the single static send socket, one line each (UTF-8,
    /// ending in a line feed). A send that fails means the link dropped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SendCommand(string CmdStr)
    {
      try
      {
        txSocket?.Send(Encoding.UTF8.GetBytes(CmdStr + "\n"));
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
        lrSocketTX.LinkDropped();
      }
    }

    /// <summary>
    /// Connects to the plug-in's receive port on this machine and waits until the attempt is
    /// over; Connected tells whether it succeeded.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectTXSocket(int tXPort)
    {
      connectDone.Reset();
      txSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      txSocket.BeginConnect(new IPEndPoint(IPAddress.Loopback, tXPort), new AsyncCallback(lrSocketTX.ConnectCallback), txSocket);
      connectDone.WaitOne();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ConnectCallback(IAsyncResult ar)
    {
      Socket client = (Socket) ar.AsyncState;
      try
      {
        client.EndConnect(ar);
        _Connected = true;
      }
      catch (SocketException)
      {
        _Connected = false;
        client.Close();
      }
      connectDone.Set();
      if (!_Connected)
        return;
      connectionEstablishedHandler?.Invoke();
      // The plug-in never writes to this socket, so a read ends only when it closes the link.
      byte[] closed = new byte[1];
      try
      {
        client.BeginReceive(closed, 0, 1, SocketFlags.None, new AsyncCallback(lrSocketTX.ClosedCallback), client);
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
        lrSocketTX.LinkDropped();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ClosedCallback(IAsyncResult ar)
    {
      Socket client = (Socket) ar.AsyncState;
      try
      {
        client.EndReceive(ar);
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
      }
      // Only the current socket's end is reported; a replaced socket's end is not.
      if (client == txSocket)
        lrSocketTX.LinkDropped();
    }

    /// <summary>
    /// Closes the link from this side; that is no dropped link, so Disconnected is not raised.
    /// </summary>
    public static void Close()
    {
      _Connected = false;
      txSocket?.Close();
    }

    private static void LinkDropped()
    {
      if (!_Connected)
        return;
      _Connected = false;
      txSocket.Close();
      disconnectedHandler?.Invoke();
    }

    /// <summary>
    /// The names the engine's send calls use (SpeedKeys: Lightroom.*) for this class's members.
    /// </summary>
    public static void SocketTX_Connect()
    {
      if (!_Connected)
        lrSocketTX.ConnectTXSocket(SpeedKeys.txPort);
    }

    public static bool bLightroom_Connected
    {
      get { return _Connected; }
    }

    public static void SocketTX_writeStringToSocket(string CmdStr)
    {
      lrSocketTX.SendCommand(CmdStr);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static lrSocketTX()
    {
      connectDone = new ManualResetEvent(false);
    }

    public delegate void ConnectionEstablishedEventHandler();

    public delegate void DisconnectedHandler();
  }
}
