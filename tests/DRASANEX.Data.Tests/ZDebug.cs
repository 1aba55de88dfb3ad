using System;
using System.Configuration;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;
namespace DRASANEX.Data.Tests
{
    public class ZDebug
    {
        private readonly ITestOutputHelper _o;
        public ZDebug(ITestOutputHelper o) { _o = o; }
        [Fact]
        public void Info()
        {
            _o.WriteLine("domain config: " + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            _o.WriteLine("domain: " + AppDomain.CurrentDomain.FriendlyName);
            _o.WriteLine("entry: " + Assembly.GetEntryAssembly());
            _o.WriteLine("appSetting: " + ConfigurationManager.AppSettings["TaskSchedulerFolder"]);
            _o.WriteLine("exe config: " + ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);
            _o.WriteLine("cwd: " + Environment.CurrentDirectory);
            var t = typeof(FileDataRepository).Assembly.GetType("DRASANEX.Data.Properties.Settings");
            var d = (ApplicationSettingsBase)t.GetProperty("Default").GetValue(null);
            _o.WriteLine("setting: " + d["EasyAutomationDataPath"]);
            _o.WriteLine("section: " + ConfigurationManager.GetSection("applicationSettings/DRASANEX.Data.Properties.Settings"));
            _o.WriteLine("provider: " + d.Providers.Count + " " + string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<SettingsProvider>(d.Providers), x => x.GetType().FullName)));
            Assert.True(false);
        }
    }
}
