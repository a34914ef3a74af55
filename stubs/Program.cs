// Starts the stand-ins for the energy service and the inverter on one listener, on 127.0.0.1 only:
// dotnet stubs/bin/Debug/net10.0/Stubs.dll PORT READINGS_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class Program
    {
        static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Stand-ins listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Serves GetArchiveData.cgi from the inverter and every other path from the energy service.
        /// </summary>
        public static EnergyService Start(int port, string readingsFolder)
        {
            EnergyService service = new EnergyService();
            Inverter inverter = new Inverter(readingsFolder);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    HttpListenerRequest request = context.Request;
                    var (status, text) = request.Url.AbsolutePath.EndsWith("/GetArchiveData.cgi")
                        ? inverter.Answer(request)
                        : service.Answer(request.Url.AbsolutePath, request.QueryString["sourceEnergyGuid"], new StreamReader(request.InputStream).ReadToEnd());
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return service;
        }
    }
}
