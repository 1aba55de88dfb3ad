/*
 * Drives SerialPortAccessObject against a modem process that a shell script serves on a
 * pseudo-terminal in a temporary folder, and checks the PDU the modem receives and the exception
 * an error answer raises. GsmModem starts that process in its constructor, hands out an opened
 * port, and in Dispose kills the process and removes the folder. Each test wraps both in using
 * blocks, so the port is disposed before the modem.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Drasanex.Gprs.Tests {
    public class SerialPortAccessObjectTests {
        [Fact]
        public void SendMessageDeliversThePduToTheModem() {
            using (var modem = new GsmModem())
            using (var port = modem.Open()) {
                var log = new StringWriter();

                port.SendMessage("13800138000", "Hi", 0, 1, log);

                // The modem writes each received PDU as a line of pdus.txt; part 0 of 1 gives the
                // same PDU as the plain PduBuilder test, with no header.
                Assert.Equal(new[] { "0011000BA13108108300F00008C40400480069" }, File.ReadAllLines(modem.PduFile));
                Assert.Contains("+CMGS: 1", log.ToString());
            }
        }

        [Fact]
        public void SendCmdRaisesAtCmdExceptionOnAnErrorAnswer() {
            using (var modem = new GsmModem())
            using (var port = modem.Open()) {
                var exception = Assert.Throws<AtCmdException>(() => port.SendCmd("AT+UNKNOWN\r"));

                Assert.Contains("ERROR", exception.Message);
            }
        }

        /// <summary>
        /// The modem stand-in of stubs/GsmModem, started by its start.sh in a folder of its own.
        /// </summary>
        private sealed class GsmModem : IDisposable {
            private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            public GsmModem() {
                // An unset variable counts as empty, so the assertion fails with its hint instead
                // of throwing.
                var preload = Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "";
                Assert.True(preload.Contains("libptyshim.so"),
                    "Mono's SerialPort opens the modem's pty only with stubs/GsmModem/bin/libptyshim.so in LD_PRELOAD (see test.sh).");
                var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Walks up from the test output folder to the first ancestor holding the start
                // script, which then becomes the script's working directory.
                while (!File.Exists(Path.Combine(directory.FullName, "stubs/GsmModem/start.sh"))) {
                    directory = directory.Parent;
                }
                var start = new ProcessStartInfo("bash", "stubs/GsmModem/start.sh " + this.folder) {
                    UseShellExecute = false,
                    WorkingDirectory = directory.FullName
                };
                using (var process = Process.Start(start)) {
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
            }

            public string PduFile {
                get { return Path.Combine(this.folder, "pdus.txt"); }
            }

            public SerialPortAccessObject Open() {
                var port = new SerialPortAccessObject(Path.Combine(this.folder, "ttyGSM"), 9600, "\r");
                port.Open();
                return port;
            }

            public void Dispose() {
                // The script leaves the process id in socat.pid; killing that process ends the
                // modem before its folder is deleted.
                Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(this.folder, "socat.pid")).Trim())).Kill();
                Directory.Delete(this.folder, true);
            }
        }
    }
}
