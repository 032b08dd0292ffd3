// Stand-in for the licence server that 003 asks to verify a serial number: it can't be had here.
// It listens on this machine only (the address comes from LRSK_LICENSE_URL, the same setting the
// helper reads) and refuses every request: each answer is "Invalid key" and names no licensee.
// Run on its own: dotnet run --project stubs/CryptoLicensing
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LogicNP.CryptoLicensing
{
    public static class LicenseService
    {
        const string DefaultUrl = "http://localhost:8790/";

        static void Main()
        {
            var url = Environment.GetEnvironmentVariable("LRSK_LICENSE_URL") ?? DefaultUrl;
            Start(url);
            Console.WriteLine("Licence server stand-in refusing every key at " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts answering at the address (an http prefix ending in "/") on a thread of its own.</summary>
        public static HttpListener Start(string url)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Refuse(context);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Refuse(HttpListenerContext context)
        {
            // The request (key and email) is read and then refused whatever it holds.
            using (var reader = new StreamReader(context.Request.InputStream))
                reader.ReadToEnd();
            var answer = Encoding.UTF8.GetBytes("Invalid key\n\n");
            context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
