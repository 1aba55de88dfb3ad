// Stand-in for the Libra web server that 008 (Drasanex.Libra) talks to: the command line.
using System;
using System.Globalization;
using System.Threading;

namespace LibraServer {
	public static class Program {
		/// <summary>
		/// LibraServer.exe &lt;port&gt; &lt;loginName&gt; &lt;password&gt; [sessionLifetimeSeconds]
		/// Serves http://127.0.0.1:&lt;port&gt;/ until the process is stopped.
		/// </summary>
		public static int Main(string[] args) {
			if (args.Length < 3) {
				Console.Error.WriteLine("usage: LibraServer.exe <port> <loginName> <password> [sessionLifetimeSeconds]");
				return 2;
			}
			var sessionLifetime = args.Length > 3
				? TimeSpan.FromSeconds(double.Parse(args[3], CultureInfo.InvariantCulture))
				: LibraWebServer.DefaultSessionLifetime;
			var server = new LibraWebServer(int.Parse(args[0], CultureInfo.InvariantCulture), args[1], args[2], sessionLifetime);
			server.Start();
			Console.WriteLine("Libra server stand-in on " + server.AppUrl);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
