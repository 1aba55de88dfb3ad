using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace DRASANEX.Tests
{
    /// <summary>
    /// Mono's settings provider reads the applicationSettings of the entry program's config only, which under the
    /// test host is not the test assembly's: this copies the test assembly's sections into the Settings classes.
    /// </summary>
    internal static class TestConfig
    {
        private static readonly string[] SettingsTypes =
        {
            "DRASANEX.Data.Properties.Settings, DRASANEX.Data",
            "DRASANEX.Data.Mock.Properties.Settings, DRASANEX.Data.Mock",
            "DRASANEX.Domain.Properties.Settings, DRASANEX.Domain",
        };

        /// <summary>Applies the settings, and makes relative paths start at the test's output folder as they do for the service.
        /// Test classes that run side by side take turns, as Mono's first load of a Settings class is not safe across threads.</summary>
        public static void Apply()
        {
            lock (SettingsTypes)
            {
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                foreach (var typeName in SettingsTypes)
                {
                    var type = Type.GetType(typeName);
                    var section = ConfigurationManager.GetSection("applicationSettings/" + type.FullName) as ClientSettingsSection;
                    if (section == null)
                    {
                        continue;
                    }
                    var settings = (ApplicationSettingsBase)type.GetProperty("Default").GetValue(null);
                    foreach (SettingElement element in section.Settings)
                    {
                        settings[element.Name] = Convert.ChangeType(element.Value.ValueXml.InnerText, settings.Properties[element.Name].PropertyType);
                    }
                }
            }
        }

        /// <summary>A loopback port that nothing listens on, for a service started in a test.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
