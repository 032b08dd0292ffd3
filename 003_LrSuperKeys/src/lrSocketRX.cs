using System;
using System.Diagnostics;
using System.Net;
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
        commandReceivedHandler = (lrSocketRX.CommandReceivedEventHandler) Delegate.Combine(commandReceivedHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        commandReceivedHandler = (lrSocketRX.CommandReceivedEventHandler) Delegate.Remove(commandReceivedHandler, value);
      }
    }

    public static event lrSocketRX.ConnectionEstablishedEventHandler ConnectionEstablished
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
        connectionEstablishedHandler = (lrSocketRX.ConnectionEstablishedEventHandler) Delegate.Combine(connectionEstablishedHandler, value);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
        connectionEstablishedHandler = (lrSocketRX.ConnectionEstablishedEventHandler) Delegate.Remove(connectionEstablishedHandler, value);
      }
    }

    /// <summary>
    /// Read-only to callers; only this class changes the connection flag.
    /// </summary>
    public static bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Connected; } }

    /// <summary>
    /// Write-only flag telling the receiver whether a packet is awaited. Setting it starts the
    /// wait (stopwatch and timer) when it begins and stops them when the packet is complete.
    /// </summary>
    public static bool ExpectingPacket
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value && !_ExpectingPacket)
        {
          timeoutStopWatch.Restart();
          timeOutTimer.Start();
        }
        else if (!value)
        {
          timeoutStopWatch.Stop();
          timeOutTimer.Stop();
        }
        _ExpectingPacket = value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static lrSocketRX()
    {
      connectDone = new ManualResetEvent(false);
      receiveDone = new ManualResetEvent(false);
      timeoutStopWatch = new Stopwatch();
      // The rest of a packet is awaited at most 2 s; then the part already received is dropped.
      timeOutTimer = new System.Timers.Timer(2000.0) { AutoReset = false };
      timeOutTimer.Elapsed += TimeOutTimer_Elapsed;
      response = "";
    }

    /// <summary>
    /// A packet still incomplete when the wait is over is given up: the next data starts a new one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void TimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (_ExpectingPacket && timeoutStopWatch.ElapsedMilliseconds >= (long) timeOutTimer.Interval)
        ExpectingPacket = false;
    }

    /// <summary>
    /// Connects to the plug-in's send port on this machine and waits until the attempt is over;
    /// Connected tells whether it succeeded.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ConnectRXSocket(int rXPort)
    {
      _rxPort = rXPort;
      connectDone.Reset();
      receiveDone.Reset();
      rxSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      rxSocket.BeginConnect(new IPEndPoint(IPAddress.Loopback, _rxPort), new AsyncCallback(lrSocketRX.ConnectCallback), rxSocket);
      connectDone.WaitOne();
    }

    /// <summary>
    /// Closes the link from this side.
    /// </summary>
    public static void Close()
    {
      _Connected = false;
      rxSocket?.Close();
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
      lrSocketRX.Receive(client);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Receive(Socket client)
    {
      lrSocketRX.StateObject state = new lrSocketRX.StateObject();
      state.workSocket = client;
      ExpectingPacket = false;
      try
      {
        client.BeginReceive(state.buffer, 0, state.BufferSize, SocketFlags.None, new AsyncCallback(lrSocketRX.ReceiveCallback), state);
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
        _Connected = false;
        receiveDone.Set();
      }
    }

    /// <summary>
    /// Each packet is UTF-8 text ending in a line feed; one read may hold several packets or part
    /// of one. Zero bytes or a socket error mean the plug-in dropped the link.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ReceiveCallback(IAsyncResult ar)
    {
      lrSocketRX.StateObject state = (lrSocketRX.StateObject) ar.AsyncState;
      Socket client = state.workSocket;
      int bytesRead;
      try
      {
        bytesRead = client.EndReceive(ar);
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
        bytesRead = 0;
      }
      if (bytesRead == 0)
      {
        ExpectingPacket = false;
        _Connected = false;
        client.Close();
        receiveDone.Set();
        return;
      }
      // A partial packet whose wait timed out is dropped before the new data is added.
      if (!_ExpectingPacket)
        state.sb.Clear();
      char[] chars = new char[state.decoder.GetCharCount(state.buffer, 0, bytesRead)];
      state.decoder.GetChars(state.buffer, 0, bytesRead, chars, 0);
      state.sb.Append(chars);
      string data = state.sb.ToString();
      int end = data.LastIndexOf('\n');
      state.sb.Remove(0, end + 1);
      ExpectingPacket = state.sb.Length > 0;
      if (end >= 0)
      {
        foreach (string msg in data.Substring(0, end).Split('\n'))
        {
          response = msg;
          commandReceivedHandler?.Invoke(msg);
        }
      }
      try
      {
        client.BeginReceive(state.buffer, 0, state.BufferSize, SocketFlags.None, new AsyncCallback(lrSocketRX.ReceiveCallback), state);
      }
      catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
      {
        _Connected = false;
        receiveDone.Set();
      }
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
      public Decoder decoder;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public StateObject()
      {
        BufferSize = 1024;
        buffer = new byte[BufferSize];
        sb = new StringBuilder();
        // Keeps a character whose UTF-8 bytes are split between two reads.
        decoder = Encoding.UTF8.GetDecoder();
      }
    }
  }
}
