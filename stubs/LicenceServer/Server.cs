// Stand-in for the atlas's log-in/licence web API: it always refuses. Every POST, whatever it
// carries, gets a ReturnData with ReturnCode 1013 (LicenceExpired) and no bones or pins.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LicenceServer
{
    public static class Server
    {
        public const string Refusal = "{\"ReturnCode\":1013,\"IsDeviceIDFound\":true,"
            + "\"IsDemoLicenceContinue\":false,\"IsBoneInfTaken\":true,\"IsPinInfTaken\":true,"
            + "\"ListOfBones\":[],\"ListOfPins\":[]}";

        public static IDisposable Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() => Serve(listener));
            return listener;
        }

        static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                context.Request.InputStream.CopyTo(Stream.Null);
                bool post = context.Request.HttpMethod == "POST";
                context.Response.StatusCode = post ? 200 : 405;
                context.Response.ContentType = "application/json";
                context.Response.Close(post ? Encoding.UTF8.GetBytes(Refusal) : new byte[0], false);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using (Server.Start(port))
            {
                Console.WriteLine("Licence stand-in (always refuses) on http://127.0.0.1:" + port + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
