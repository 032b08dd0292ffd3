// Stand-in for the photo editor's plug-in (see Program.cs for the protocol): its two listening
// sockets and its state. One helper at a time on each port; a new connection replaces the old.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LrPlugin
{
    public class LrPluginServer
    {
        public const int DefaultSendPort = 58765;
        public const int DefaultReceivePort = 58766;

        class Param
        {
            public decimal Value, Min, Max, Default;
        }

        class DevelopPreset
        {
            public string Folder, Name, ID;
            public Dictionary<string, decimal> Values;
        }

        readonly object state = new object();
        readonly Dictionary<string, Param> parameters = new Dictionary<string, Param>();
        readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        readonly List<DevelopPreset> developPresets = new List<DevelopPreset>();
        readonly List<string> maskingPresets = new List<string> { "Dodge.xmp", "Burn.xmp", "Soften Skin.xmp" };
        const string FStopValues = "1.4,2,2.8,4,5.6,8,11,16,22";
        string module = "develop";
        string tool = "loupe";

        readonly TcpListener sendListener, receiveListener;
        TcpClient sendClient;
        readonly List<TcpClient> clients = new List<TcpClient>();
        volatile bool stopped;

        readonly List<string> received = new List<string>();
        public Action<string> Log = s => { };

        public LrPluginServer(int sendPort, int receivePort)
        {
            sendListener = new TcpListener(IPAddress.Loopback, sendPort);
            receiveListener = new TcpListener(IPAddress.Loopback, receivePort);
            foreach (var p in new[] { "Contrast", "Highlights", "Shadows", "Whites", "Blacks", "Texture", "Clarity", "Dehaze", "Vibrance", "Saturation" })
                parameters[p] = new Param { Min = -100, Max = 100 };
            parameters["Exposure"] = new Param { Min = -5, Max = 5 };
            parameters["Temperature"] = new Param { Value = 5500, Default = 5500, Min = 2000, Max = 50000 };
            parameters["Tint"] = new Param { Min = -150, Max = 150 };
            developPresets.Add(new DevelopPreset { Folder = "User Presets", Name = "Bright", ID = "9A1C2F30-0001", Values = new Dictionary<string, decimal> { ["Exposure"] = 0.5m, ["Shadows"] = 20 } });
            developPresets.Add(new DevelopPreset { Folder = "User Presets", Name = "Punchy", ID = "9A1C2F30-0002", Values = new Dictionary<string, decimal> { ["Contrast"] = 30, ["Vibrance"] = 25 } });
            developPresets.Add(new DevelopPreset { Folder = "Colour", Name = "Warm", ID = "9A1C2F30-0003", Values = new Dictionary<string, decimal> { ["Temperature"] = 6500, ["Tint"] = 10 } });
        }

        public int SendPort => ((IPEndPoint)sendListener.LocalEndpoint).Port;
        public int ReceivePort => ((IPEndPoint)receiveListener.LocalEndpoint).Port;

        public void Start()
        {
            sendListener.Start();
            receiveListener.Start();
            new Thread(AcceptSend) { IsBackground = true }.Start();
            new Thread(AcceptReceive) { IsBackground = true }.Start();
        }

        /// <summary>The plug-in stops: listeners and links close.</summary>
        public void Stop()
        {
            stopped = true;
            sendListener.Stop();
            receiveListener.Stop();
            lock (state)
            {
                foreach (var c in clients)
                    c.Close();
                clients.Clear();
                sendClient = null;
            }
        }

        /// <summary>Every command received, in order.</summary>
        public string[] Received
        {
            get { lock (state) return received.ToArray(); }
        }

        public string Setting(string name)
        {
            lock (state)
                return settings.TryGetValue(name, out var v) ? v : null;
        }

        void AcceptSend()
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = sendListener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                lock (state)
                {
                    sendClient?.Close();
                    sendClient = c;
                    clients.Add(c);
                }
                Log("helper connected to the send port");
            }
        }

        void AcceptReceive()
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = receiveListener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                lock (state)
                    clients.Add(c);
                Log("helper connected to the receive port");
                new Thread(() => ReadCommands(c)) { IsBackground = true }.Start();
            }
        }

        void ReadCommands(TcpClient c)
        {
            try
            {
                // Answers go to the send port's helper: wait until it is there.
                SpinWait.SpinUntil(() => sendClient != null || stopped, 5000);
                var reader = new StreamReader(c.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Log("<- " + line);
                    lock (state)
                        received.Add(line);
                    Execute(line);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Log("helper left the receive port");
            lock (state)
                clients.Remove(c);
            c.Close();
        }

        void Execute(string line)
        {
            int colon = line.IndexOf(':');
            string cmd = colon < 0 ? line : line.Substring(0, colon);
            string arg = colon < 0 ? "" : line.Substring(colon + 1);
            string[] pair = arg.Split(',', 2);
            lock (state)
            {
                switch (cmd)
                {
                    case "AppReady":
                        Send("Module:" + module);
                        Send("Tool:" + tool);
                        Send("DevelopPresets:" + string.Join("\r", developPresets.Select(p => p.Folder + "|" + p.Name + "|" + p.ID)));
                        Send("MaskingPresets:" + string.Join("\r", maskingPresets));
                        break;
                    case "RequestAppSettings":
                        Send("AppSettings:" + FStopValues);
                        break;
                    case "LrCAction":
                        if (pair.Length == 2 && parameters.ContainsKey(pair[0]))
                            Change(pair[0], parameters[pair[0]].Value + decimal.Parse(pair[1], CultureInfo.InvariantCulture));
                        break;
                    case "LrCReset":
                        if (parameters.ContainsKey(arg))
                            Change(arg, parameters[arg].Default);
                        break;
                    case "LrCSettings":
                    case "LrFunction":
                        if (pair.Length == 2)
                            settings[pair[0]] = pair[1];
                        break;
                    case "DevelopPreset":
                        var preset = developPresets.FirstOrDefault(p => p.ID == arg);
                        if (preset != null)
                            foreach (var v in preset.Values)
                                Change(v.Key, v.Value);
                        break;
                    case "MaskingPreset":
                        if (maskingPresets.Contains(arg))
                        {
                            tool = "masking";
                            Send("Tool:" + tool);
                        }
                        break;
                }
            }
        }

        /// <summary>Sets a parameter within its range and tells the helper the value it now has.</summary>
        void Change(string name, decimal value)
        {
            var p = parameters[name];
            p.Value = Math.Min(p.Max, Math.Max(p.Min, value));
            Send(string.Format(CultureInfo.InvariantCulture, "ParamValue:{0}:{1}:{2}:{3}", name, p.Value, p.Min, p.Max));
        }

        void Send(string msg)
        {
            Log("-> " + msg.Replace("\r", " | "));
            try
            {
                sendClient?.GetStream().Write(Encoding.UTF8.GetBytes(msg + "\n"));
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }
    }
}
