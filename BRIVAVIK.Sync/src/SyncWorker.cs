using System;
using System.Configuration;
using System.IO;
using System.Net;
using EVDERIA.Common;
using System.Linq;
using System.Xml;

namespace BRIVAVIK.Sync
{
    /// <summary>
    /// Sync worker class.  Posts collected xml files.
    /// </summary>
    public class SyncWorker
    {
        private bool _verbose;
        private Log _log;
        private bool _rawCompress;

        private bool _useUrlFromFile = true;
        public bool UseUrlFromFile
        {
            get { return _useUrlFromFile; }
            set { _useUrlFromFile = value; }
        }


        public SyncWorker(bool useRawCompress)
        {
            try
            {
                this._rawCompress = useRawCompress;
                this.UseProxy = false;
                this._verbose = (ConfigurationSettings.AppSettings["verbose"] == "1");

                //initialize log folder.
                InitializeLog();
            }
            catch
            {
                // Without its settings and log the worker cannot run; the caller gets the cause.
                throw;
            }
        }

        public bool UseProxy { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPassword { get; set; }

        void InitializeLog()
        {
            string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string path = Path.Combine(commonAppData, "Ixdavia\\Logs");
            string fullPath = Path.Combine(path, "Brivavik.SyncSvc.log");
            _log = new Log(fullPath);
        }

        /// <summary>
        /// Sincronizes (posts) files found on queued directory.
        /// </summary>
        public void Sincronize()
        {
            // Oldest first by last write time; a file that keeps failing to connect is retried on
            // every run.
            var files = Directory.GetFiles(Config.SyncServiceWorkingFolderFullPath)
                .OrderBy(d => new FileInfo(d).LastWriteTime)
                .ToArray();

            foreach (var file in files)
            {
                try
                {
                    VerboseLog("Processing " + file);

                    //POSTS ALL XML file FROM WORKING QUEUE
                    if (PostToServer(file))
                    {
                        _log.Write("File posted succesfully.");
                        File.Delete(file);
                    }
                    else
                    {
                        //File posted succesfully but server replied processing error.
                        _log.Write("Server response indicates the file was not processed succesfully.");
                        BackupFile(file);
                    }
                }
                catch (PostException webEx)
                {
                    // Proxy authentication failure aborts the loop, leaving this and all later
                    // files queued.
                    if (webEx.isProxyAuthRequired)
                    {
                        throw webEx;
                    }

                    // Connectivity errors leave the file in place; any other post failure moves it
                    // to backup.
                    if (webEx.isConnectivityError)
                        _log.Write("File Post Failed. File left for retrying.", webEx.InnerException);
                    else
                    {
                        _log.Write("File Post Failed.", webEx.InnerException);
                        BackupFile(file);
                    }
                }
                catch (Exception ex)
                {
                    _log.Write("File Post Failed-backing up file", ex);
                    BackupFile(file);
                }
                VerboseLog("----------------------------------------");
            }
        }

        /// <summary>
        /// Moves file to backup directory.
        /// </summary>
        /// <param name="file"></param>
        void BackupFile(string file)
        {
            // create full path of backup file
            string backUpFile = Path.Combine(Config.SyncServiceBackupFolderFullPath, Path.GetFileName(file));

            //If file already exists, rename the existing backup appending a unique id to its name
            if (File.Exists(backUpFile))
            {
                // The older backup is renamed with a 32-character hex GUID before its extension; the
                // file name is lowercased.
                File.Move(backUpFile, Path.Combine(Config.SyncServiceBackupFolderFullPath, Path.GetFileNameWithoutExtension(file).ToLower() + "_" + Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(file).ToLower()));
            }
            File.Move(file, backUpFile);
            VerboseLog("Backing up " + file);
        }
        
        /// <summary>
        /// POSTS XML FILE CONTENT TO A HTTP SERVER
        /// </summary>
        /// <param name="fullFilePath"></param>
        bool PostToServer(string fullFilePath)
        {
            var postUrlInfo = this.getPostURLFromFile(fullFilePath);
            // The attribute may list several comma-separated URLs; each is tried, and one "ok"
            // makes the file count as posted.
            var postUrls = postUrlInfo.Split(',');
            bool postResult = false;
            Exception lastException = null;

            foreach (var postUrl in postUrls)
            {
                try
                {
                    lastException = null;
                    // FileShare.None fails with IOException while another process holds the file;
                    // that exception is rethrown and skips the remaining URLs.
                    using (var fileStream = File.Open(fullFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {

                        // An empty entry, as from a trailing comma, ends the list; the file counts as
                        // posted only if an earlier URL already succeeded.
                        if (string.IsNullOrEmpty(postUrl))
                        {
                            VerboseLog("Post URL is empty on the file. Aborting...");
                            return postResult;
                        }

                        using (var compressedStream = new MemoryStream())
                        {
                            VerboseLog("size before gzipping:" + fileStream.Length);
                            if (_rawCompress)
                                Util.RawCompress(fileStream, compressedStream, true);
                            else
                                Util.GZipCompress(fileStream, compressedStream, true);
                            VerboseLog("size after gzipping:" + compressedStream.Length);
                            // Rewind after compressing so the posting method reads from the start.
                            compressedStream.Position = 0;

                            // Short-circuit: after one success the remaining URLs are not posted,
                            // yet the file is still reopened for each.
                            postResult = postResult || PostToServer(compressedStream, postUrl.Trim());
                        }
                    }
                }
                catch (IOException ex)
                {
                    _log.Write("PostToServer - WARNING: " + ex.Message);
                    throw ex;
                }
                catch (Exception e)
                {
                    if (postUrls.Length > 1)
                        _log.Write("--- file submit attempt failed ---");
                    lastException = e;
                }
            }

            // An exception is rethrown only when nothing succeeded and the last URL failed; an
            // earlier failure followed by a false result returns false.
            if (postResult == false && lastException != null)
                throw lastException;

            return postResult;
        }

        bool PostToServer(Stream fs, string url)
        {
            string responseText = "";

            VerboseLog("creating http Request Object");

            //create HTTP Request

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            if (UseProxy)
            {
                VerboseLog("Getting proxy settings from IE");
                IWebProxy p = WebRequest.GetSystemWebProxy();
                if (!string.IsNullOrEmpty(ProxyUser))
                {
                    p.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                }
                req.Proxy = p;
            }
            req.CookieContainer = new CookieContainer();
            req.AllowAutoRedirect = true;

            VerboseLog("Request Object created - " + url);

            // ContentLength must equal the compressed length, because the whole buffer is written
            // in one call.
            req.ContentLength = fs.Length;
            req.Method = "POST";
            req.ContentType= "text/xml";

            //GET REQUEST STREAM
            VerboseLog("acquiring connection");
            try
            {
                using (Stream stream = req.GetRequestStream())
                {
                    VerboseLog("connection acquired");

                    //READS FILE INTO BUFFER
                    VerboseLog("reading file into buffer");
                    byte[] array = new byte[fs.Length];
                    fs.Read(array, 0, array.Length);
                    VerboseLog("Done");


                    //POST DATA TO SERVER
                    VerboseLog("Posting file");
                    stream.Write(array, 0, array.Length);
                    VerboseLog("file posted.");
                }
            }
            catch (Exception ex)
            {
                // Any exception here becomes a PostException with it as inner; one that is not a
                // WebException has no response.
                throw new PostException("Can't connect to url", ex);
            }

            // check for the return value "ok" to determine the final outcome of the post

            //Opens response from server.  If there would be any error, 
            //the GetResponse() method throws a \WebException
            try
            {
                // GetResponse throws WebException for error statuses, so only a success status
                // reaches the text check.
                using (WebResponse wResponse = req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(wResponse.GetResponseStream()))
                    {
                        responseText = sr.ReadToEnd();
                    }

                    //GET SERVER ID
                    VerboseLog("Server:" + GetServerID(wResponse, req));
                }
            }
            catch (WebException webEx)
            {
                throw new PostException("Exception caught on Post.", webEx) { ServerID = GetServerID(webEx.Response, req) };
            }
            VerboseLog("Server Response:" + responseText);
            VerboseLog("Done!");
            // The comparison ignores case; any other body, including surrounding whitespace, means
            // the server rejected the file.
            return responseText.ToLower() == "ok";
        }

        string GetServerID(WebResponse res, HttpWebRequest req)
        {
            // The result is discarded; the server id is read from the response cookies below.
            req.CookieContainer.GetCookies(req.RequestUri);
            HttpWebResponse myWebResponse = (HttpWebResponse)res;
            // Returns "N/A" for a null response or a response without a SERVERID cookie.
            if (myWebResponse == null || myWebResponse.Cookies["SERVERID"] == null)
                return "N/A";
            return myWebResponse.Cookies["SERVERID"].Value;
        }

        void VerboseLog(string message)
        {
            if (this._verbose)
                _log.Write(message);
        }


        /// <summary>
        /// Reads POST URL from given xml file
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        string getPostURLFromFile(string file)
        {
            string postURL = "";
            using (var reader = XmlReader.Create(file))
            {
                // Parse the file until reach get the attribute	
                reader.MoveToContent();
                // Stops at the first element named "EVDERIA"; without one the reader reaches end of
                // file and no attribute is read.
                while (reader.Name != "EVDERIA" && reader.Read())
                {

                    reader.MoveToContent();
                }
                // If the attribute is absent the reader stays on the element and Value is its
                // empty value, so the caller hits the empty-URL path.
                reader.MoveToAttribute("postURL");
                postURL = reader.Value;
            }

            return postURL;
        }
    }
}
