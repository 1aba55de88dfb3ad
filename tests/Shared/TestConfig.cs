using System;
using System.Configuration;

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

        /// <summary>Applies the settings, and makes relative paths start at the test's output folder as they do for the service.</summary>
        public static void Apply()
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
}
