using System;
using System.Net;
using System.ServiceProcess;
using DRASANEX.CrossCutter;
using Mono.Unix;
using Mono.Unix.Native;

namespace DRASANEX.Service
{
    public static class Program
    {
        /// <summary>
        /// Runs the service in the foreground until Ctrl+C or SIGTERM; with /service it runs as a ServiceBase (mono-service).
        /// Relative paths in the config file are taken from the program's folder.
        /// </summary>
        public static void Main(string[] args)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            if (Array.IndexOf(args, "/service") >= 0)
            {
                ServiceBase.Run(new EAService());
                return;
            }

            var service = new EAService();
            service.Start(new IPEndPoint(IPAddress.Parse(EAAppSettings.ServiceAddress), EAAppSettings.ServicePort));
            Console.WriteLine("DRASANEX service listening on {0}:{1}; Ctrl+C stops it.", EAAppSettings.ServiceAddress, EAAppSettings.ServicePort);

            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            service.Stop();
        }
    }
}
