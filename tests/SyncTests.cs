/*
 * Tests the sync service and SyncWorker. These post each XML file queued in the sync working
 * folder to the postURL attribute of its root element, which may be a comma-separated list. Each
 * test starts an UploadServer on a free loopback port that saves whatever it receives into a
 * unique folder. Before that, the shared working and backup folders are emptied. The checks cover
 * three outcomes: a file that is posted leaves the queue, a file that is rejected goes to the
 * backup folder, and a file whose upload fails stays queued.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using BRIVAVIK.Sync;
using EVDERIA.Common;
using Xunit;

namespace NoahSync4.Tests
{
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance, where the upload server writes what it receives.
        /// Dispose deletes it.
        /// </summary>
        readonly string _received = Path.Combine(Path.GetTempPath(), "received-" + Guid.NewGuid().ToString("N"));
        readonly int _port = FreePort();
        readonly UploadServer.UploadServer _server;

        public SyncTests()
        {
            // These folders are fixed paths shared by every test. Files left from an earlier run
            // would be picked up again and would throw off the counts.
            foreach (string folder in new[] { Config.SyncServiceWorkingFolderFullPath, Config.SyncServiceBackupFolderFullPath })
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
            _server = new UploadServer.UploadServer(_port, _received);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            if (Directory.Exists(_received))
                Directory.Delete(_received, true);
        }

        /// <summary>
        /// Listening on port 0 makes the OS pick a free port, which is read back and then released.
        /// A port freed this way, with nothing listening, also works as an unreachable URL.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The upload server listens on all paths, and this URL points it at _port.
        /// </summary>
        string Url { get { return "http://127.0.0.1:" + _port + "/evderia_xml_upload.php"; } }

        static string Queue(string name, string xml)
        {
            string path = Path.Combine(Config.SyncServiceWorkingFolderFullPath, name);
            // Each queued file starts with an XML declaration, followed by the root element the
            // test supplies.
            File.WriteAllText(path, "<?xml version=\"1.0\"?>" + xml);
            return path;
        }

        static string Backup(string name)
        {
            return Path.Combine(Config.SyncServiceBackupFolderFullPath, name);
        }

        [Fact]
        public void TheServicePostsQueuedFilesOnItsTimer()
        {
            string queued = Queue("12.xml", "<EVDERIA postURL=\"" + Url + "\"><Client ClientID=\"12\"/></EVDERIA>");
            EVDERIA.SyncService.SyncService service = new EVDERIA.SyncService.SyncService();
            Assert.Equal("IxdaviaSyncService4", service.ServiceName);
            // OnStart and OnStop are protected members of ServiceBase. Calling them by reflection
            // runs the service's timer without installing it as a system service.
            MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance);
            onStart.Invoke(service, new object[] { new string[0] });
            try
            {
                // Polls for at most 100 × 100 ms, or ten seconds, until the service has taken the
                // file out of the queue.
                for (int i = 0; i < 100 && File.Exists(queued); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                // Stopped in finally so that the service's timer stops even if the wait throws.
                onStop.Invoke(service, null);
            }

            Assert.False(File.Exists(queued));
            // Exactly one file reaches the server, and it carries the client element that was
            // queued.
            string kept = Directory.GetFiles(_received).Single();
            Assert.Contains("ClientID=\"12\"", File.ReadAllText(kept));
        }

        [Fact]
        public void TheFilesMutexIsReleasedByWhoeverAcquiredItAndOnlyThen()
        {
            // a creator that never acquired it closes it without error, so the next one creates it anew
            new SyncSvcFilesMutex().Dispose();
            // The instance above was never acquired and has been disposed, so this one creates the
            // mutex again.
            using (EvderiaMutex service = new SyncSvcFilesMutex())
            {
                Assert.True(service.MutexCreated);
                // an opener, as Tools, that acquired it on its own thread releases it, so it is not abandoned
                Thread tools = new Thread(() => { using (EvderiaMutex mutex = new SyncSvcFilesMutex()) mutex.WaitOne(1000); });
                tools.Start();
                tools.Join();
                // The service's own handle can acquire the mutex within a second once the other
                // thread has released it.
                Assert.True(service.WaitOne(1000));
            }
        }

        [Fact]
        public void ARejectedFileMovesToBackupKeepingTheOlderBackup()
        {
            // A backup file with the same name already exists. The check below expects it to be
            // kept as a file matching 5_*.xml rather than overwritten.
            File.WriteAllText(Backup("5.xml"), "older");
            // The root element is not EVDERIA, so the file is rejected and moved to the backup
            // folder under its own name.
            string queued = Queue("5.xml", "<NotEvderia><EVDERIA postURL=\"" + Url + "\"/></NotEvderia>");

            new SyncWorker(false).Sincronize();

            Assert.False(File.Exists(queued));
            Assert.Contains("NotEvderia", File.ReadAllText(Backup("5.xml")));
            Assert.Single(Directory.GetFiles(Config.SyncServiceBackupFolderFullPath, "5_*.xml"), f => File.ReadAllText(f) == "older");
        }

        [Fact]
        public void AnUnreachableUrlLeavesTheFileQueued()
        {
            // Nothing listens on a freed port, so the connection fails. The file then stays in the
            // queue and nothing is backed up.
            string queued = Queue("6.xml", "<EVDERIA postURL=\"http://127.0.0.1:" + FreePort() + "/\"/>");

            new SyncWorker(true).Sincronize();

            Assert.True(File.Exists(queued));
            Assert.Empty(Directory.GetFiles(Config.SyncServiceBackupFolderFullPath));
        }

        [Fact]
        public void AServerClosingTheConnectionDuringTheUploadLeavesTheFileQueued()
        {
            // The server answers 413 after the request head and closes, so writing the body fails.
            TcpListener early = new TcpListener(IPAddress.Loopback, 0);
            early.Start();
            early.BeginAcceptTcpClient(ar =>
            {
                using (TcpClient client = early.EndAcceptTcpClient(ar))
                {
                    // Reads up to 1000 bytes of the request head, then answers 413 and closes
                    // without reading the body.
                    client.GetStream().Read(new byte[1000], 0, 1000);
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 413 Request Entity Too Large\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }, null);
            // 4,000,000 random bytes become about 5.3 MB of Base64. A body that size is still
            // being written when the server closes, so the upload fails partway through.
            byte[] data = new byte[4000000];
            new Random(1).NextBytes(data);
            string queued = Queue("9.xml", "<EVDERIA postURL=\"http://127.0.0.1:" + ((IPEndPoint)early.LocalEndpoint).Port + "/\"><Action Data=\"" + Convert.ToBase64String(data) + "\"/></EVDERIA>");

            new SyncWorker(false).Sincronize();
            // The listener is stopped only after the sync has finished, so the accept callback can
            // serve the single connection.
            early.Stop();

            Assert.True(File.Exists(queued));
            Assert.Empty(Directory.GetFiles(Config.SyncServiceBackupFolderFullPath));
        }

        [Fact]
        public void OneUrlOfACommaListAnsweringOkCountsAsPosted()
        {
            // The first URL in the list has nothing listening, and the second is the upload
            // server. The single OK answer is enough to take the file out of the queue without a
            // backup copy.
            string queued = Queue("7.xml", "<EVDERIA postURL=\"http://127.0.0.1:" + FreePort() + "/," + Url + "\"/>");

            new SyncWorker(true).Sincronize();

            Assert.False(File.Exists(queued));
            Assert.Empty(Directory.GetFiles(Config.SyncServiceBackupFolderFullPath));
            Assert.Single(Directory.GetFiles(_received));
        }

        [Fact]
        public void AFileWithoutPostUrlGoesToBackup()
        {
            // A root element without a postURL cannot be posted, so the file moves to the backup
            // folder.
            string queued = Queue("8.xml", "<EVDERIA/>");

            new SyncWorker(false).Sincronize();

            Assert.False(File.Exists(queued));
            Assert.True(File.Exists(Backup("8.xml")));
        }
    }
}
