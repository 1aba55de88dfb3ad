using System;
using System.ServiceProcess;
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
            service.Start(EAService.ConfiguredEndPoint);
            Console.WriteLine("DRASANEX service listening on {0}; Ctrl+C stops it.", EAService.ConfiguredEndPoint);

            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            service.Stop();
        }
    }
}
