/*
 * Runs LibraSessionManager and AppSyncUtil against an in-process LibraWebServer that each test
 * starts on a free loopback port with user admin, password secret and a chosen session lifetime.
 * The tests cover logging in, logging in again after the server drops a session, a rejected
 * password, the error JSON of a binary response, and a write followed by a filtered read of rows
 * under one operation GUID. Each server is disposed by its using block when the test ends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Drasanex.Data.Json;
using Drasanex.Libra.AppSync;
using LibraServer;
using Xunit;

namespace Drasanex.Libra.Tests {
    public class LibraSessionManagerTests {
        private readonly Kernel kernel = new Kernel();
        private readonly ILogger logger = Log.GetLogger(typeof(LibraSessionManagerTests));

        [Fact]
        public void GetsASessionThenTheServerTime() {
            using (var server = StartServer(LibraWebServer.DefaultSessionLifetime)) {
                var manager = new LibraSessionManager(server.AppUrl, "admin", "secret");

                Assert.Equal("admin", manager.GetSession(this.kernel).PersonName);
                Assert.InRange(manager.GetNow(this.kernel), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void LogsInAgainOnceWhenTheServerHasDroppedTheSession() {
            // A one-second lifetime and the 1.5-second sleep below make the server forget the
            // session, so GetNow must log in again and the session id changes.
            using (var server = StartServer(TimeSpan.FromSeconds(1))) {
                var manager = new LibraSessionManager(server.AppUrl, "admin", "secret");
                var dropped = manager.GetSession(this.kernel).SessionId;
                Thread.Sleep(1500);

                manager.GetNow(this.kernel);

                Assert.NotEqual(dropped, manager.GetSession(this.kernel).SessionId);
            }
        }

        [Fact]
        public void AWrongPasswordIsUnauthenticated() {
            using (var server = StartServer(LibraWebServer.DefaultSessionLifetime)) {
                var manager = new LibraSessionManager(server.AppUrl, "admin", "wrong");

                // The wrong password only comes to light at the first request, which fails with
                // the Unauthenticated error type.
                var e = Assert.Throws<LibraRequestException>(() => manager.GetNow(this.kernel));

                Assert.Equal(LibraRequestErrorType.Unauthenticated, e.ErrorType);
            }
        }

        [Fact]
        public void TurnsTheErrorJsonOfABinaryResponseIntoAnException() {
            using (var server = StartServer(LibraWebServer.DefaultSessionLifetime)) {
                var manager = new LibraSessionManager(server.AppUrl, "admin", "secret");
                // A key that is not a GUID makes the server reject the batch; the manager turns
                // the error JSON into a LibraRequestException carrying the server's exception id.
                var notAnOperation = new JsonDictionary().Add("no guid", JsonObject.Deserialize("[]"));

                var e = Assert.Throws<LibraRequestException>(
                    () => AppSyncUtil.BatchWrite(this.kernel, manager, null, null, notAnOperation, this.logger));

                Assert.Equal(LibraWebServer.BadRequestExceptionId, e.ExceptionId);
                Assert.Equal(LibraRequestErrorType.Other, e.ErrorType);
                Assert.False(string.IsNullOrEmpty(e.Message));
            }
        }

        [Fact]
        public void ReadsBackTheWrittenRowsOfAnOperation() {
            using (var server = StartServer(LibraWebServer.DefaultSessionLifetime)) {
                var manager = new LibraSessionManager(server.AppUrl, "admin", "secret");
                var operation = Guid.NewGuid();
                Write(manager, operation, "[{\"Lamp\":\"L1\",\"Zone\":\"P&R\",\"At\":\"2024-05-01T08:00:00.000\"},"
                    + "{\"Lamp\":\"L2\",\"Zone\":\"P&R\",\"At\":\"2024-05-03T08:00:00.000\"}]");
                Write(manager, operation, "[{\"Lamp\":\"L1\",\"Zone\":\"P&R\",\"At\":\"2024-05-02T08:00:00.000\"}]");

                // Only Lamp and At are asked for, and the range from 2 May 00:00 to 23:59:59
                // leaves out the 1 and 3 May rows, so one row remains; the Zone value with its
                // ampersand is sent as a filter.
                var rows = AppSyncUtil.BatchRead(this.kernel, manager, operation, new[] { "Lamp", "At" },
                    "At", new DateTime(2024, 5, 2), new DateTime(2024, 5, 2, 23, 59, 59),
                    new JsonDictionary().Add("Zone", "P&R"), this.logger);

                Assert.Equal("[{\"Lamp\":\"L1\",\"At\":\"2024-05-02T08:00:00.000\"}]", rows.ToString());
            }
        }

        private void Write(LibraSessionManager manager, Guid operation, string rows) {
            // The post data maps the operation GUID, as a string, to the array of rows to write.
            var postData = new JsonDictionary().Add(operation.ToString(), JsonObject.Deserialize(rows));
            AppSyncUtil.BatchWrite(this.kernel, manager, new[] { "Lamp" }, null, postData, this.logger);
        }

        private static LibraWebServer StartServer(TimeSpan sessionLifetime) {
            // Port 0 lets the system pick a free port, which is read and released so the server
            // can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new LibraWebServer(port, "admin", "secret", sessionLifetime);
            server.Start();
            return server;
        }
    }
}
