// Stand-in for the Ixdavia upload server (the page that an EVDERIA file's postURL names).
// Listens on 127.0.0.1 only; usage: UploadServer.exe <port> <folder to keep received documents in>.
// A POST body is decompressed (gzip, or raw deflate when it is not gzip); a well-formed document
// whose root is EVDERIA is kept in the folder and answered "ok", anything else gets an error text.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;

namespace UploadServer
{
    public class UploadServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;

        public UploadServer(int port, string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8280;
            string folder = args.Length > 1 ? args[1] : "received";
            UploadServer server = new UploadServer(port, folder);
            server.Start();
            Console.WriteLine("Upload server on http://127.0.0.1:{0}/, keeping documents in {1}", port, Path.GetFullPath(folder));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }

            string answer;
            try
            {
                answer = Receive(context.Request);
            }
            catch (Exception ex)
            {
                answer = "error: " + ex.Message;
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private string Receive(HttpListenerRequest request)
        {
            MemoryStream raw = new MemoryStream();
            request.InputStream.CopyTo(raw);
            byte[] data = raw.ToArray();
            bool gzip = data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b;

            MemoryStream xml = new MemoryStream();
            using (Stream inflater = gzip
                ? (Stream)new GZipStream(new MemoryStream(data), CompressionMode.Decompress)
                : new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                inflater.CopyTo(xml);
            }

            XmlDocument doc = new XmlDocument();
            xml.Position = 0;
            doc.Load(xml);
            if (doc.DocumentElement.Name != "EVDERIA")
                return "error: root element is " + doc.DocumentElement.Name + ", not EVDERIA";

            doc.Save(Path.Combine(_folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N") + ".xml"));
            return "ok";
        }
    }
}
