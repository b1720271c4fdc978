/*
 * Tests the session, picker, session-cache and log classes against a local HTTP server process
 * that each test starts on a free port, with sign-in lines fed through Console.In. StartServer
 * launches the server under mono and waits for its first output line, and Mono starts any program
 * from the test folder with standard input redirected. Stop ends one process, and StopCaches ends
 * every cache process whose /proc command line holds the cookie, so that helper needs a Linux
 * /proc. Logout and process exit finish on their own time, so Eventually polls for them. Dispose
 * restores standard input and stops the server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using weldaVo.IWInterfaces;
using weldaVo.Utilities;
using weldaVo.Work.Tools.Host;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// weldaVo Work tools (011, 013, 014) against the WorkServer stand-in, which each test starts
    /// on a free loopback port. Tests that sign in feed the user and password on standard input.
    /// </summary>
    public class WeldaVoWorkTests : IDisposable
    {
        /// <summary>
        /// A user name line, then a password line, read by whatever signs in next.
        /// </summary>
        private const string USER = "alice\nsecret\n";
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Process _server;
        private readonly string _url;
        private readonly TextReader _stdin = Console.In;

        public WeldaVoWorkTests()
        {
            // An empty data argument leaves the server on its own data file.
            _server = StartServer("", out _url);
        }

        /// <summary>Starts the server stand-in on a free port, with the data file given or its own.</summary>
        private static Process StartServer(string data, out string url)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = $"http://127.0.0.1:{port}";
            // The arguments are the port and then the data path; with empty data the command line
            // ends in a space.
            var server = Mono("WorkServer.exe", $"{port} {data}", true);
            // Blocks until the server writes its first line, so it is running before any test
            // makes a request.
            server.StandardOutput.ReadLine(); // "WorkServer listening on ..."
            return server;
        }

        public void Dispose()
        {
            Console.SetIn(_stdin);
            Stop(_server);
        }

        private static Process Mono(string program, string args, bool output = false)
        {
            return Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Folder, program)}\" {args}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = output
            });
        }

        private static void Stop(Process process)
        {
            // Kill throws InvalidOperationException when the process ended between the check and
            // the call; that is ignored, and the wait is capped at 5 seconds.
            try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
            process.WaitForExit(5000);
        }

        /// <summary>Ends every session cache process of the cookie (the ones a Connect starts too).</summary>
        private static void StopCaches(Guid cookie)
        {
            Eventually(() =>
            {
                // Every all-digit entry under /proc is a process id; each one's cmdline is
                // searched for "/guid:" plus the cookie.
                var caches = Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit)).Where(d =>
                {
                    // A process that ends during the scan makes the read throw IOException and
                    // counts as no match.
                    try { return File.ReadAllText($"/proc/{d}/cmdline").Contains("/guid:" + cookie); } catch (IOException) { return false; }
                }).ToList();
                // GetProcessById throws ArgumentException if the process has gone; that process is
                // already stopped.
                foreach (var pid in caches) try { Stop(Process.GetProcessById(int.Parse(pid))); } catch (ArgumentException) { }
                // The scan repeats until it finds no matching process, or until Eventually gives
                // up.
                return caches.Count == 0;
            });
        }

        private static void Type(string input)
        {
            Console.SetIn(new StringReader(input));
        }

        private bool Authenticated(string token)
        {
            using (var client = new WebClient())
            {
                client.Headers["X-Auth-Token"] = token;
                // The /api reply contains "authenticated" only while the token is valid; tests use
                // this to check logout.
                return client.DownloadString(_url + "/api").Contains("\"authenticated\"");
            }
        }

        private static bool Eventually(Func<bool> condition)
        {
            // Checks up to 50 times, 200 ms apart (about 10 seconds), then checks once more and
            // returns that result, so a timeout gives false instead of throwing.
            for (int i = 0; i < 50 && !condition(); i++) Thread.Sleep(200);
            return condition();
        }

        private IWHostSession2 SignedInSession()
        {
            var session = WHostFactory.CreateOAuth2Session(_url, "client-1");
            Type(USER);
            // LastError is used as the assertion message, so a failed sign-in shows the server's
            // reason.
            Assert.True(session.Connect(), session.LastError);
            return session;
        }

        [Fact]
        public void SessionCacheProgramServesItsPipeOnceAndNeedsAGuid()
        {
            var cookie = Guid.NewGuid();
            // Starts a cache process for a new cookie; IsRunning then returns that process's id.
            var cache = Mono("iwsessioncache.exe", "/guid:" + cookie);
            try
            {
                var session = (IWSessionCache)WHostFactory.CreateCacheableSession(cookie, _url);
                Assert.Equal(cache.Id, session.IsRunning());
                // A second cache with the same cookie exits by itself within 20 seconds, and the
                // first one keeps running (515).
                Assert.True(Mono("iwsessioncache.exe", "/guid:" + cookie).WaitForExit(20000));
                Assert.Equal(cache.Id, session.IsRunning());
            }
            finally
            {
                StopCaches(cookie);
            }

            var log = Path.Combine(SysWorkFolder.LogFolder, "iwsessioncache.0.0.0.0.log");
            // Counts the invalid-guid error lines in the log; a missing log counts as 0.
            Func<int> errors = () => File.Exists(log) ? File.ReadAllLines(log).Count(l => l.Contains("ERROR invalid guid parameter")) : 0;
            var before = errors();
            // "none" is not a GUID, so the program exits and writes exactly one more error line.
            var noGuid = Mono("iwsessioncache.exe", "/guid:none");
            Assert.True(noGuid.WaitForExit(20000));
            Assert.Equal(before + 1, errors());
        }

        [Fact]
        public void CacheableSessionSignsInThroughTheCachePingsItAndLogsOut()
        {
            var cookie = Guid.NewGuid();
            var cache = Mono("iwsessioncache.exe", "/guid:" + cookie);
            try
            {
                // The sign-in lines go to the cache process's own standard input, because sign-in
                // happens in that process.
                cache.StandardInput.Write(USER);
                cache.StandardInput.Flush();
                var session = WHostFactory.CreateOAuth2CacheableSession(cookie, _url, "client-1");
                Assert.Equal(cache.Id, ((IWSessionCache)session).IsRunning());

                Assert.True(session.Connect(), session.LastError);
                var token = session.AuthToken;
                Assert.True(Authenticated(token));
                Assert.Equal("ALICE", session.UserId);
                Assert.Equal("1", session.CustomerId);
                Assert.Equal(_url, session.RestHostUrl);

                session.Disconnect();
                // Logout through the cache finishes later, so the token check is polled.
                Assert.True(Eventually(() => !Authenticated(token)));
            }
            finally
            {
                StopCaches(cookie);
            }
        }

        [Fact]
        public void DirectSessionV1SignsInReadsTheUserAndDisconnects()
        {
            var session = WHostFactory.CreateSession(_url);
            Type(USER);
            Assert.True(session.Connect(), session.LastError);
            var token = session.AuthToken;
            Assert.True(session.Connected);
            Assert.Equal("ALICE", session.UserId);

            // A direct session's Disconnect returns true, and the token is already invalid when it
            // returns (570).
            Assert.True(session.Disconnect());
            Assert.False(session.Connected);
            Assert.False(Authenticated(token));
        }

        [Fact]
        public void DirectSessionV2SignsInReadsTheWebPrefixAndDisconnects()
        {
            var session = SignedInSession();
            var token = session.AuthToken;
            Assert.True(session.Connected);
            Assert.Equal("alice@example.test", session.UserEmail);
            Assert.Equal("/work", session.WebUrlPrefix);
            // The signed-in session reports REST API version 2.
            Assert.Equal(2, session.RestApiVersion);

            session.Disconnect();
            Assert.True(Eventually(() => !Authenticated(token)));
        }

        [Theory]
        [InlineData("10.2.1 (Process 1, Build 3)", "/work")]
        [InlineData("10.2.0 (Process 4, Build 12)", "")]
        public void WebUrlPrefixNeedsTheMinimumWebAppVersion(string webVersion, string prefix)
        {
            var data = Path.GetTempFileName();
            // Copies the server's data with its web-app version string replaced; 10.2.1 still
            // gives "/work", while 10.2.0 gives an empty prefix.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Folder, "WorkServer.json")).Replace("10.3.1 (Process 4, Build 12)", webVersion));
            // The data path is quoted because temp paths can contain spaces.
            var server = StartServer($"\"{data}\"", out var url);
            try
            {
                var session = WHostFactory.CreateOAuth2Session(url, "client-1");
                Type(USER);
                Assert.True(session.Connect(), session.LastError);
                Assert.Equal(prefix, session.WebUrlPrefix);
            }
            finally
            {
                Stop(server);
                File.Delete(data);
            }
        }

        [Fact]
        public void WrongPasswordGivesTheServersErrorAndNoToken()
        {
            var session = WHostFactory.CreateOAuth2Session(_url, "client-1");
            Type("alice\nwrong\n");
            Assert.False(session.Connect());
            // A rejected password gives code 401 and the server's message, and leaves no token.
            Assert.Equal(401, session.LastErrorCode);
            Assert.Equal("invalid user name or password", session.LastError);
            Assert.True(string.IsNullOrEmpty(session.AuthToken));
        }

        [Fact]
        public void FilePickerReturnsTheChosenDocumentsAsProfiles()
        {
            var session = SignedInSession();
            using (var picker = new WFilePicker2(session))
            {
                // "1,3" picks list entries 1 and 3, which are ACTIVE!101.1 and ACTIVE!103.2.
                Type("1,3\n");
                Assert.Equal(System.Windows.Forms.DialogResult.OK, picker.ShowModal());
                var docs = picker.SelectedDocuments;
                Assert.Equal(new[] { "ACTIVE!101.1", "ACTIVE!103.2" }, docs.Select(d => d.DocumentID));
                Assert.Equal("ACTIVE", docs[0].DocumentLibrary);
                Assert.Equal("Supply contract", docs[0].GetAttributeValueByID(WSProfileAttributeID.DocProfileNameID));
                // With more than one document chosen, SelectedDocument is null.
                Assert.Null(picker.SelectedDocument);

                var json = picker.DocumentProfileToJson(docs[0]).DocProfile;
                Assert.Equal("PDF", json.Extension);
                Assert.Equal(48213, json.Size);
                Assert.Equal("C-100", json.Custom1);
            }
        }

        [Fact]
        public void NewProfilePickerCreatesTheProfileInTheChosenFolder()
        {
            var session = SignedInSession();
            using (var picker = new WNewProfilePicker2(session))
            {
                // Folder 2 ("Letters"), then the name; the server creates document number 104.
                Type("2\nMinutes\n");
                Assert.Equal(System.Windows.Forms.DialogResult.OK, picker.ShowModal());
                Assert.Equal("Letters", picker.SaveLocation.Name);
                Assert.Equal("ACTIVE!104.1", picker.NewDocument.DocumentID);
                Assert.Equal("Minutes", picker.NewDocument.GetAttributeValueByID(WSProfileAttributeID.DocProfileNameID));
                Assert.Equal("ALICE", picker.NewDocument.GetAttributeValueByID(WSProfileAttributeID.DocProfileAuthorID));
            }
        }

        [Fact]
        public void NewVersionPickerHasTheServerAddAVersionToTheOriginal()
        {
            var session = SignedInSession();
            using (var picker = new WNewVersionPicker3(session, "ACTIVE!101.1"))
            {
                // The answer "1" selects the new-version action, which turns ACTIVE!101.1 into
                // ACTIVE!101.2.
                Type("1\n");
                Assert.Equal(System.Windows.Forms.DialogResult.OK, picker.ShowModal());
                Assert.Equal(FormAction.NewVersion, picker.SelectedAction);
                Assert.Equal("ACTIVE!101.2", picker.NewVersionDocument.DocumentID);
                Assert.Equal("Supply contract", picker.NewVersionDocument.GetAttributeValueByID(WSProfileAttributeID.DocProfileNameID));
            }
        }

        [Fact]
        public void WorkConnectorHandsLinksAndSavenSyncToTheLinkHandler()
        {
            var session = SignedInSession();
            var handlerFolder = Path.Combine(Path.GetTempPath(), "iwl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(handlerFolder);
            var handler = Path.Combine(handlerFolder, "iwlhandler.exe");
            File.Copy(Path.Combine(Folder, "iwlhandler.exe"), handler);
            File.WriteAllText(Path.Combine(handlerFolder, "iwcommands.dll"), string.Empty);
            var log = Path.Combine(handlerFolder, "iwlhandler.log");
            try
            {
                // Without the iwl key, CreateInstance returns null; false means no error if the
                // key is already missing.
                Registry.ClassesRoot.DeleteSubKeyTree("iwl", false);
                Assert.Null(WWeldaVoWorkConnector.CreateInstance(session));

                using (var key = Registry.ClassesRoot.CreateSubKey(@"iwl\shell\open\command"))
                {
                    // The handler's command line puts the link in %1 and the command in %2.
                    key.SetValue("", $"\"{handler}\" %1 -iwc %2");
                }
                var connector = session.WorkConnector;
                // The link has spaces on both sides; the first log line shows it trimmed.
                connector.OpenDocumentFromLink(" iwl:dms=work&&lib=ACTIVE&&num=102&&ver=1 ");
                Assert.True(Eventually(() => File.Exists(log)));

                var file = Path.Combine(handlerFolder, "Supply contract.pdf");
                File.WriteAllText(file, "%PDF-1.4");
                // Without the profile beside the file, SavenSyncFromFile throws
                // ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => connector.SavenSyncFromFile(file));
                // Profile JSON stored under the file's name plus ":weldaVo.prf", giving database,
                // number and version 1.
                File.WriteAllText(file + ":weldaVo.prf", "{\"id\":\"ACTIVE!101.1\",\"database\":\"ACTIVE\",\"document_number\":101,\"version\":1}");
                connector.SavenSyncFromFile(file);
                // Each call makes the handler append one line, so two lines mean both calls
                // reached it.
                Assert.True(Eventually(() => File.ReadAllLines(log).Length == 2));
                Assert.Equal(new[]
                {
                    "WShellFileOpenCmd iwl:dms=work&&lib=ACTIVE&&num=102&&ver=1",
                    "WFileSavenSyncCmd iwl:dms=&&lib=ACTIVE&&num=101&&ver=1"
                }, File.ReadAllLines(log));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("iwl", false);
                Directory.Delete(handlerFolder, true);
            }
        }

        [Fact]
        public void SessionCacheStartsIsRunningAndTerminates()
        {
            var cookie = Guid.NewGuid();
            var cache = (IWSessionCache)WHostFactory.CreateCacheableSession(cookie, _url);
            try
            {
                var pid = cache.Start();
                // Start returns the new process's id; IsRunning reports the same id, and Terminate
                // returns it too.
                Assert.True(pid > 0);
                Assert.Equal(pid, cache.IsRunning());
                Assert.Equal(pid, cache.Terminate());
                Assert.True(Eventually(() => Process.GetProcesses().All(p => p.Id != pid)));
                // After the process has ended, IsRunning returns 0.
                Assert.Equal(0, cache.IsRunning());
            }
            finally
            {
                StopCaches(cookie);
            }
        }

        [Fact]
        public void LogWritesToTheConfiguredFileAndKeepsEveryErrorType()
        {
            var marker = Guid.NewGuid().ToString("N");
            Log.Info("info " + marker);
            Log.PublishException(ExceptionType.NONSPECIFIC, new InvalidOperationException("boom"), "nonspecific " + marker);
            Log.PublishException(ExceptionType.ExceptionTypeError, null, "typeerror " + marker);

            // The log's single file appender gives the log file path, which must be under the log
            // folder.
            var file = log4net.LogManager.GetRepository(typeof(Log).Assembly).GetAppenders()
                .OfType<log4net.Appender.FileAppender>().Single().File;
            Assert.StartsWith(SysWorkFolder.LogFolder, file);
            var lines = File.ReadAllLines(file).Where(l => l.Contains(marker)).ToArray();
            // Exactly three lines carry the marker: an INFO line, then one ERROR line for each
            // exception type.
            Assert.Equal(3, lines.Length);
            Assert.Contains("INFO", lines[0]);
            Assert.Contains("ERROR", lines[1]);
            Assert.Contains("ERROR", lines[2]);
        }
    }
}
