/*
 * Moves one client's data between an XML sync file and a local MDB database, with all callers
 * sharing one instance. ExtractXmlFileFromSclFile takes a downloaded file and places an XML file
 * at the fixed input path, choosing between the download, a pending working or backup copy, and an
 * unpacked legacy archive. FillDBFromXmlFile then rebuilds the database from an empty template out
 * of that XML. CreateXmlFromDB reads the database back into a new XML document in the sync working
 * folder. InsertIntoDB and InsertIntoXml are generic mappers driven by Triplet lists that pair XML
 * element names with column names and types. The legacy parent-company ID, the cached locale and
 * post URL, and the cloned User node are set during extraction and read by later calls, so
 * extraction has to run before export for them to take effect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using ValvaVex.BusinessSytem;
using EVDERIA.Common;
using System.Linq;

namespace EVDERIA.Com
{
    /// <summary>
    /// Single shared instance: the constructor is private and _instance is created once, so the
    /// cached locale, post URL, tracking node and legacy ID are seen by every caller.
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// Passed as addDummy to InsertIntoXml for collection nodes. It adds a placeholder element
        /// holding a Dummy child ahead of the real rows, and the import queries skip it with
        /// [count(Dummy)=0].
        /// </summary>
        private const bool ADD_DUMMY = true;
        /// <summary>
        /// These names are copied from Config by the field initializers when the single instance is
        /// built. A later change to Config is not seen here.
        /// </summary>
        private String XML_FILE_NAME = Config.EVDERIA_XML;
        private String MDB_FILE_NAME = Config.EVDERIA_MDB;
        private String MDB_EMPTY_FILE_NAME = Config.EVDERIA_EMPTY_MDB;
        private String XML_OFFLINE_FILE_NAME = Config.EVDERIA_OFFLINE_XML;
        private String MDB_PWD = "<MDB_PASSWORD>";

        /// <summary>
        /// Maps one XML element name to one database column and its DbType. A Length of -1 means no
        /// truncation. A positive Length is applied only by InsertIntoDB, which cuts strings to it
        /// through Left; InsertIntoXml reads only Element and Field.
        /// </summary>
        private class Triplet
        {
            public string Element;
            public string Field;
            public DbType Type;
            public int Length;

            public Triplet(string element, string field, DbType type)
            {
                Element = element;
                Field = field;
                Type = type;
                // -1 is the value InsertIntoDB tests to skip truncation.
                Length = -1;
            }

            public Triplet(string element, string field, DbType type, int length)
            {
                Element = element;
                Field = field;
                Type = type;
                Length = length;
            }
        }

        /// <summary>
        /// A column value that does not come from the XML node. InsertIntoDB puts these columns
        /// first in the insert, and InsertIntoXml turns them into equality conditions in the where
        /// clause.
        /// </summary>
        private class Field
        {
            public string Name;
            public object Value;
            public DbType Type;
            public Field(string name, object value, DbType type)
            {
                Name = name;
                Value = value;
                Type = type;
            }
        }

        /// <summary>
        /// Built eagerly by the static initializer, before any caller can reach Instance.
        /// </summary>
        private static Tools _instance = new Tools();
        /// <summary>
        /// Deep clone of the User element from the last online extraction. When set,
        /// CreateXmlFromDB exports this node instead of reading the User table.
        /// </summary>
        private XmlNode _trackingInfo = null;
        /// <summary>
        /// Set only in the legacy branch of ExtractXmlFileFromSclFile, and nothing here clears it.
        /// While non-empty, GetLocale and GetPostURL return configured defaults, FixLegacyDB does
        /// its work, and the parameterless CreateXmlFromDB sends it as the parent company.
        /// </summary>
        private string _legacyParentCoID = "";
        /// <summary>
        /// Filled from the downloaded XML in online mode and exposed through CurrentParentCoID;
        /// nothing else in this class reads it.
        /// </summary>
        private string _currentParentCoID = "";
        /// <summary>
        /// Empty means "not read yet". GetLocale fills it on first use and keeps it afterwards.
        /// </summary>
        private string _locale = "";
        /// <summary>
        /// Empty means "not read yet". Because a missing attribute also leaves it empty, GetPostURL
        /// reloads the file on each call until a non-empty value is found.
        /// </summary>
        private string _postURL = "";
        /// <summary>
        /// When true, CreateXmlFromDB adds a GUID to the output file name so repeated exports do
        /// not replace each other.
        /// </summary>
        private bool _randomOutputFileName = false;
        /// <summary>
        /// When true, GetLocale skips the SCL file and returns the fixed culture name.
        /// </summary>
        private bool _skipLocale = false;

        /// <summary>
        /// When true, GetPostURL returns Config.SyncServicePostUrl without reading the SCL file.
        /// </summary>
        private bool _readPostUrlFromConfigFile = false;

        private Tools()
        {
            // Dialogs are shown by default. Callers running without a user set SilentMode to true.
            this.SilentMode = false;
        }

        #region Public properties
        public static Tools Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Holds the parent company read from the last online download; callers may also set it.
        /// </summary>
        public String CurrentParentCoID
        {
            get { return _currentParentCoID; }
            set { _currentParentCoID = value; }
        }

        public bool RandomOutputFileName
        {
            get { return _randomOutputFileName; }
            set { _randomOutputFileName = value; }
        }

        public bool SkipLocale
        {
            get { return _skipLocale; }
            set { _skipLocale = value; }
        }

        public bool ReadPostUrlFromConfigFile
        {
            get { return _readPostUrlFromConfigFile; }
            set { _readPostUrlFromConfigFile = value; }
        }

        /// <summary>
        /// Suppresses message boxes. With it on, HandleOldDataDialog returns false, so
        /// ExtractXmlFileFromSclFile copies the downloaded file even when a pending one exists, and
        /// CreateXmlFromDB only logs its errors.
        /// </summary>
        public bool SilentMode { get; set; }
        #endregion

        public String GetLocale()
        {
            // INFO - In case of an intermediate-legacy data, or skipLocale=true => no need for locale so use the default, and do not bother checking the scl file.
            if (!String.IsNullOrEmpty(_legacyParentCoID) || _skipLocale)
            {
                return "en-US";
            }

            // The existence check runs on every call, even once the locale is cached, so a missing
            // SCL file throws FileNotFoundException although a value is already known.
            String sclFilePath = Path.Combine(Config.EvderiaFolderFullPath, XML_FILE_NAME);

            if (!File.Exists(sclFilePath))
            {
                throw new FileNotFoundException("SCL file not found.", sclFilePath);
            }

            // INFO - The location value is read only once from the SCL (XML) file.
            if (String.IsNullOrEmpty(_locale))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(sclFilePath);

                try
                {
                    // The attribute value is upper-cased, so "en-us" is stored as "EN-US". The
                    // culture object is created only to test the name. A missing attribute
                    // (NullReferenceException) or a name the culture call rejects sends control to
                    // the catch.
                    _locale = xmlDoc.DocumentElement.Attributes["locale"].Value.ToUpper();
                    CultureInfo ignored = CultureInfo.CreateSpecificCulture(_locale);
                }
                catch
                {
                    // Any failure above falls back to the configured default. That default is
                    // cached too, so the file is not read again.
                    _locale = Config.DefaultLocale;
                }
            }

            return _locale;
        }

        /// <summary>
        /// Reads the root postURL attribute of the SCL file with the same shortcuts and caching as
        /// GetLocale. CreateXmlFromDB is its only caller here.
        /// </summary>
        private String GetPostURL()
        {
            // INFO - In case of an intermediate-legacy data, or readPostUrlFromConfigFile=true => use the configured post URL, and do not bother checking the scl file.
            if (!String.IsNullOrEmpty(_legacyParentCoID) || _readPostUrlFromConfigFile)
            {
                // Legacy data and the configuration switch both bypass the file, so the file need
                // not exist in those cases.
                return Config.SyncServicePostUrl;
            }

            String sclFilePath = Path.Combine(Config.EvderiaFolderFullPath, XML_FILE_NAME);

            if (!File.Exists(sclFilePath))
            {
                throw new FileNotFoundException("SCL file not found.", sclFilePath);
            }

            // INFO - The post URL value is read only once from the SCL (XML) file.
            if (String.IsNullOrEmpty(_postURL))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(sclFilePath);

                try
                {
                    _postURL = xmlDoc.DocumentElement.Attributes["postURL"].Value;
                }
                catch
                {
                    // A missing attribute yields an empty URL. Since _postURL stays empty, the
                    // next call loads the file again.
                    _postURL = "";
                }
            }

            return _postURL;
        }

        /// <summary>
        /// If it is possible to kill the "noahClient.exe" process, the this function will do it.
        /// If it is not possible the exception will be written to the log file.
        /// </summary>
        public void KillNoahClient()
        {
            // Returns every running process with this name, or an empty array, in which case the
            // loop does nothing.
            Process[] prc = Process.GetProcessesByName("NoahClient");
            foreach (Process p in prc)
            {
                try
                {
                    p.Kill();
                    // Waits at most 3000 ms (3 seconds) per process. A timeout does not throw, and
                    // the loop moves on to the next process.
                    p.WaitForExit(3000);
                }
                catch (Exception ex)
                {
                    // A failure on one process is logged, and the remaining processes are still
                    // tried.
                    Log.Instance.Write("Error trying to kill noahClient.exe", ex);
                }
            }
        }

        /// <summary>
        /// Loads the whole file and returns the text of the first //Client/ClientID anywhere in it.
        /// A missing node throws NullReferenceException, which ExtractXmlFileFromSclFile catches
        /// and reports as 0.
        /// </summary>
        private string GetClientIDFromXmlFile(String filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            return xmlDoc.SelectSingleNode("//Client/ClientID").InnerText;
        }

        /// <summary>
        /// Same pattern for //User/parentco_id; a missing node throws NullReferenceException.
        /// </summary>
        private string GetParentCoFromXmlFile(string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            return xmlDoc.SelectSingleNode("//User/parentco_id").InnerText;
        }

        /// <summary>
        /// Checks for the file only while holding the shared sync-files mutex. If the mutex cannot
        /// be obtained within EvderiaMutexRetries waits, the result is false, as if no pending
        /// file existed.
        /// </summary>
        private bool PendingDataFileExist(String filePath)
        {
            bool ret = false;
            using (EvderiaMutex mutex = new SyncSvcFilesMutex())
            {
                // Total wait is retries times timeout: 3 retries of 500 ms give at most 1.5
                // seconds. With 0 or fewer retries the loop never runs and the result is false.
                int attempt = Config.EvderiaMutexRetries;
                while (attempt > 0)
                {
                    attempt--;
                    if (mutex.WaitOne(Config.EvderiaMutexTimeoutInMilliseconds))
                    {
                        ret = File.Exists(filePath);
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row. An empty Client table yields
        /// null, and the method returns -1.
        /// </summary>
        public int GetClientIDFromDB()
        {
            string connectionString = Config.MdbConnectionString;
            object clientID = null;
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                cn.Open();
                OleDbCommand cmdAccess = new OleDbCommand();
                cmdAccess.Connection = cn;
                cmdAccess.CommandText = "Select ClientID from Client";
                cmdAccess.CommandType = CommandType.Text;
                clientID = cmdAccess.ExecuteScalar();
            }

            if (clientID != null)
            {
                return Convert.ToInt32(clientID);
            }
            return -1;
        }

        /// <summary>
        /// The brackets keep User from being read as an SQL keyword. An empty table returns -1, as
        /// in GetClientIDFromDB.
        /// </summary>
        public int GetUserIDFromDB()
        {
            string connectionString = Config.MdbConnectionString;
            object userID = null;
            using (OleDbConnection cn = new OleDbConnection(connectionString))
            {
                cn.Open();
                OleDbCommand cmdAccess = new OleDbCommand();
                cmdAccess.Connection = cn;
                cmdAccess.CommandText = "Select UserID from [User]";
                cmdAccess.CommandType = CommandType.Text;
                userID = cmdAccess.ExecuteScalar();
            }

            if (userID != null)
            {
                return Convert.ToInt32(userID);
            }
            return -1;
        }

        /// <summary>
        /// This function checks if there is one mismatch between UserID on [Client] Object and [User]  Object and put the two IDs on the same value.
        /// This mismatch was produced by a first upgrade.
        /// The UserID = 4 is the Administrator (seedUser) and we want the client to have this user.
        /// It is not possible to run this function at the time that we upgrade the file, because we don't have access to the user table, 
        /// that will only  be sent at the first time the Noah sends the data.
        /// </summary>
        public void CheckAndFixUserIDConsistence()
        {
            string connectionString = Config.MdbConnectionString;
            object objUserID = null;
            object objClientUserID = null;
            try
            {
                 using (OleDbConnection cn = new OleDbConnection(connectionString))
                {
                    cn.Open();
                    using (OleDbCommand cmdAccess = new OleDbCommand())
                    {
                        cmdAccess.Connection = cn;
                        cmdAccess.CommandText = "Select UserID from [User]";
                        cmdAccess.CommandType = CommandType.Text;
                        objUserID = cmdAccess.ExecuteScalar();
                    }
                    using (OleDbCommand cmdAccess = new OleDbCommand())
                    {
                        cmdAccess.Connection = cn;
                        // Reads the UserID held by the first Client row, to compare it with the
                        // first User row.
                        cmdAccess.CommandText = "Select UserID from [Client]";
                        cmdAccess.CommandType = CommandType.Text;
                        objClientUserID = cmdAccess.ExecuteScalar();
                    }

                    // An empty User table gets the default user created on this same connection,
                    // and that ID is then used for the comparison.
                    if (objUserID == null)
                    {
                        //Create user.
                        objUserID = 4; // the default user
                        CreateUserOnDB("4", cn);
                    }

                    // Both values are compared as strings, so an Int32 4 and a stored 4 count as
                    // equal. If the Client table is empty, objClientUserID is null, ToString
                    // throws, and the catch only logs the exception.
                    if (objClientUserID.ToString() != objUserID.ToString())
                    {
                        //creates command 
                        using (OleDbCommand cmdAccess = new OleDbCommand())
                        {
                            cmdAccess.Connection = cn;
                            // The update has no where clause, so every Client row gets the user
                            // ID. OleDb binds the single ? by position to the one parameter added
                            // below.
                            cmdAccess.CommandText = "Update [Client] set UserID = ?";
                            cmdAccess.CommandType = CommandType.Text;
                            cmdAccess.Parameters.AddWithValue("@UserID", objUserID);
                            cmdAccess.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Errors are logged and not rethrown, so callers cannot tell whether the IDs were
                // aligned.
                Log.Instance.Write("CheckAndFixUserIDConsistence", e);
            }
        }

        /// <summary>
        /// Builds a User element in memory and inserts it through InsertIntoDB, so the same
        /// truncation and date parsing apply as for downloaded users. The context list is empty, so
        /// only the six triplet columns are written.
        /// </summary>
        private void CreateUserOnDB(string UserId, OleDbConnection cn)
        {
            XmlDocument xmlDocTemp = new XmlDocument();
            xmlDocTemp.LoadXml("<User><UserID>" + UserId + "</UserID> <Password>pwd</Password> <Initials>scl</Initials> <Name>Administrator</Name> <CreateDate>2006-08-23 00:00:00</CreateDate> <Rights>255</Rights> </User>");
            InsertIntoDB(cn, xmlDocTemp.DocumentElement, "[User]", new List<Field>(),
                     new Triplet("UserID", "UserID", DbType.Int32),
                     new Triplet("Initials", "Initials", DbType.String, 3),
                     new Triplet("Name", "Name", DbType.String, 30),
                     new Triplet("Password", "Password", DbType.String, 20),
                     new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                     new Triplet("Rights", "Rights", DbType.Int32));
        }

        // Tables missing in pre-Alpha-Omega databases, that need to be added manually.
        public void FixLegacyDB()
        {
            // Only databases unpacked from a legacy archive, which set _legacyParentCoID, are
            // changed.
            if (String.IsNullOrEmpty(_legacyParentCoID))
            {
                return;
            }

            string connectionString = Config.MdbConnectionString;
            bool isArchivedColumnExist = false;
            bool archivedActionsTableExist = false;
            try
            {
                using (OleDbConnection cn = new OleDbConnection(connectionString))
                {
                    cn.Open();

                    using (OleDbCommand cmdAccess = new OleDbCommand("select * from [Action]", cn))
                    {
                        // SchemaOnly returns column metadata without reading any rows. Each schema
                        // row describes one column of [Action].
                        using (OleDbDataReader dbReader = cmdAccess.ExecuteReader(CommandBehavior.SchemaOnly)) // getting only the schema
                        {
                            DataTable dataTableSchema = dbReader.GetSchemaTable();
                            DataColumn columnName = dataTableSchema.Columns["ColumnName"];
                            // Testing if every column is here 
                            foreach (DataRow row in dataTableSchema.Rows)
                            {
                                // The name match is case-sensitive.
                                if (row[columnName].ToString() == "isArchived")
                                {
                                    isArchivedColumnExist = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!isArchivedColumnExist)
                    {
                        using (OleDbCommand alterAction = new OleDbCommand("ALTER TABLE [Action] ADD COLUMN isArchived bit", cn))
                        {
                            alterAction.ExecuteNonQuery();
                        }
                    }

                    // The fourth restriction is the table type, so only tables, not views, are
                    // listed. Column 2 of each schema row is the table name.
                    string[] restrictions = new string[4] { null, null, null, "TABLE" };

                    foreach (DataRow row in cn.GetSchema("Tables", restrictions).Rows)
                    {
                        if (row.ItemArray[2].ToString() == "ArchivedActions")
                        {
                            archivedActionsTableExist = true;
                            break;
                        }
                    }

                    if (!archivedActionsTableExist)
                    {
                        using (OleDbCommand cmd = new OleDbCommand("CREATE TABLE ArchivedActions (OriginalActionID int, ArchivedActionID int)", cn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are logged only. If the ALTER succeeded before a later step failed, the
                // added column stays.
                Log.Instance.Write("FixLegacyDB", e);
            }
        }

        /// <summary>
        /// Tells the user that more recent information is pending, unless running in silent mode.
        /// </summary>
        /// <returns>True if the message was shown</returns>
        private bool HandleOldDataDialog()
        {
            if (this.SilentMode)
            {
                return false;
            }

            // The box has only an OK button, so its result is ignored. Returning true tells the
            // caller to use the pending local file instead of the download.
            MessageBox.Show(LocalizedStringTable.Msg_MoreRecentInformation, LocalizedStringTable.GenericMessageBoxCaption, MessageBoxButtons.OK);
            return true;
        }

        private FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// This function extract the scl file received fromm the web site and separate it.
        /// </summary>
        /// <param name="sclFileFullPath">Complet path of the scl file dowloaded.</param>
        /// <returns>0 = fail, 1= data received, 2 = legacy data, database to be created</returns>
        public int ExtractXmlFileFromSclFile(String sclFileFullPath, bool isOffline)
        {
            // This check sits outside the try, so an empty path throws ArgumentException instead
            // of returning 0.
            if (String.IsNullOrEmpty(sclFileFullPath))
            {
                throw new ArgumentException("Input file path must be provided");
            }
            try
            {
                String EvderiaPath = Config.EvderiaFolderFullPath;
                // Every branch writes to or reads from this one fixed path, which
                // FillDBFromXmlFile later loads.
                String xmlPathOutput = Path.Combine(EvderiaPath, XML_FILE_NAME); // new xml file in .NET Noah path.

                // clean previous created files
                if (File.Exists(xmlPathOutput)) // Do not delete for .Net
                {
                    // Setting the attributes to Normal clears read-only first, because File.Delete
                    // fails on a read-only file.
                    File.SetAttributes(xmlPathOutput, FileAttributes.Normal);
                    File.Delete(xmlPathOutput);
                }

                // Our current format for the data file is .xml
                if (isXmlFile(sclFileFullPath))
                {
                    // INFO - Get the clientId from the provided XML file
                    String clientID = GetClientIDFromXmlFile(sclFileFullPath);
                    // Files waiting to be sent are named by client ID, so client 42 looks for
                    // "42.xml" in the working folder.
                    String clientIDPath = Path.Combine(Config.SyncServiceWorkingFolderFullPath, clientID + ".xml");
                    // INFO - Get both sesnID and userID
                    if (!isOffline)
                    {
                        ReadTrackingInfo(sclFileFullPath);

                        _currentParentCoID = GetParentCoFromXmlFile(sclFileFullPath);
                    }

                    // File is in WorkingFolder But for sure this is not offline mode, in offline mode the client always come from the exhanged xml data 
                    // File in WorkingFolder waiting to be send, we do not want to override this file, because it can be more recent then the 
                    // downloaded. So We need to tell the user that they will loose the data recorded there.
                    if (!isOffline && PendingDataFileExist(clientIDPath) && HandleOldDataDialog())
                    {
                        File.Copy(clientIDPath, xmlPathOutput, true);
                    }
                    else
                    {
                       //  This should be the firstTime so the data came from BackupFolder.
                        // The file is in backuppath 
                        clientIDPath = Path.Combine(Config.SyncServiceBackupFolderFullPath, clientID + ".xml");
                        if (!isOffline && PendingDataFileExist(clientIDPath) && HandleOldDataDialog())
                        {
                            // Restore from backup, and copy a working version
                            File.Copy(clientIDPath, xmlPathOutput, true);
                            // Created a Workfin copy if the user dissmiss the message
                            File.Copy(clientIDPath, clientIDPath.Replace("Backup", "WorkingFolder"), true);
                        }
                        else
                        {
                            // INFO - In offline mode, the client always come from the access xml file exhanged with web server
                            File.Copy(sclFileFullPath, xmlPathOutput, true);
                        }
                    }
                }
                else // legacy data. Lets convert to Noah4
                {
                    // The old database, archive database and archive XML are removed first, so
                    // extraction and the rename below do not meet stale files. File.Move throws
                    // when its target exists.
                    if (File.Exists(Path.Combine(EvderiaPath, Config.EVDERIA_MDB)))
                    {
                        File.Delete(Path.Combine(EvderiaPath, Config.EVDERIA_MDB));
                    }
                    if (File.Exists(Path.Combine(EvderiaPath, "NOAH.MDB")))
                    {
                        File.Delete(Path.Combine(EvderiaPath, "NOAH.MDB"));
                    }
                    if (File.Exists(Path.Combine(EvderiaPath, "NOAH.xml")))
                    {
                        File.Delete(Path.Combine(EvderiaPath, "NOAH.xml"));
                    }

                    // The archive is expected to hold a database file and an XML file under the
                    // names used below. A missing one makes File.Move or the later check throw,
                    // and the method returns 0.
                    Util.ExtractTar(sclFileFullPath, EvderiaPath);

                    File.Move(Path.Combine(EvderiaPath, "NOAH.MDB"), Path.Combine(EvderiaPath, Config.EVDERIA_MDB)); // Rename the file.

                    // Now lets open the noahXmlFile that contains the information that must be read and noah already provide.
                    // This file will contains some information like : clientID, change password, and some demographics
                    if (File.Exists(Path.Combine(EvderiaPath, Config.EVDERIA_MDB)))
                    {
                        string noahAccessXmlFile = Path.Combine(Config.EvderiaFolderFullPath, "NOAH.xml");

                        // We need to get the clientID and overwrite the MDbFile with a file that come from a zip file.
                        // We need to get the parentCoID and overwrite the databaseFile
                        // We must get the xml file to see it the legacy data do not have a filled database        
                        if (!File.Exists(noahAccessXmlFile))
                        {
                            throw new Exception("Noah.XML file not found!");
                        }

                        // Reading and update informatin of NoahXmlFile
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(noahAccessXmlFile);
                        // Setting this switches later calls into legacy mode: default locale and
                        // post URL, FixLegacyDB active, and this parent company used on export.
                        _legacyParentCoID = xmlDoc.SelectSingleNode("//Client").Attributes["ParentCompanyNo"].Value;
                        string clientID = xmlDoc.SelectSingleNode("//Client").Attributes["ClientNo"].Value;
                        string clientIDPath = Path.Combine(Config.SyncServiceWorkingFolderFullPath, clientID + ".xml");
                        // The comparison ignores case, so "True" and "TRUE" both choose the seed
                        // path.
                        bool isSeedMdb = (xmlDoc.SelectSingleNode("//Client").Attributes["UseSeedMDB"].Value.ToLower() == "true");

                        // Unlike the XML branch, this check does not depend on isOffline.
                        if (PendingDataFileExist(clientIDPath) && HandleOldDataDialog())
                        {
                            // The pending copy becomes the input, and control falls through to
                            // return 1.
                            File.Copy(clientIDPath, xmlPathOutput, true);
                        }
                        else
                        {
                            // Seed case: a template XML is filled and imported into a new
                            // database. Otherwise the extracted database is kept and only its
                            // Client row is updated.
                            if (isSeedMdb)
                            {
                                CreateMdbFromLegacyXML(noahAccessXmlFile);
                            }
                            else
                            {
                                ReadDemographicsFromLegacyXML(noahAccessXmlFile);
                            }
                            return 2;
                        }
                    }
                }

                // 1 means an XML input file is in place (downloaded, pending or restored). 2 is
                // returned above for a converted legacy database, and 0 after any exception.
                return 1;
            }
            catch (Exception ex)
            {
                Log.Instance.Write("ExtractXmlFileFromSclFile", ex);
            }
            return 0;
        }

        /// <summary>
        /// Stores a deep clone of the root's direct User child for CreateXmlFromDB. Cloning keeps
        /// the node usable after this local document goes away. A missing User child makes
        /// CloneNode throw on null.
        /// </summary>
        private void ReadTrackingInfo(string xmlfile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlfile);
            XmlNode userNode = xmlDoc.DocumentElement.SelectSingleNode("User");
            _trackingInfo = userNode.CloneNode(true);
        }

        /// <summary>
        /// Convert legacy dateTime into date with the next format: yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <param name="legacyDt">the string that content legacy date e.g: 10/23/2009 </param>
        /// <returns></returns>
        private string GetDateTimeFromLegacy(string legacyDt)
        {
            DateTime parsedDate;
            string sReturn;

            // The string is parsed with en-US rules, so a month/day/year string is read month
            // first.
            if (DateTime.TryParse(legacyDt, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out parsedDate))
            {
                sReturn = parsedDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                // All-zero result for unparsable input. InsertIntoDB treats a value starting with
                // "0" as its fixed default date, and ReadDemographicsFromLegacyXML treats it as an
                // unknown birth date.
                sReturn = "0000-00-00 00:00:00";
            }

            return sReturn;
        }

        private void ReadDemographicsFromLegacyXML(string xmlLegacyFile)
        {
            XmlDocument legacyDoc = new XmlDocument();
            legacyDoc.Load(xmlLegacyFile);
            int gender = 0;
            // Matching ignores case: "Male" gives 1 and "FEMALE" gives 2. Any other value leaves
            // 0.
            switch (legacyDoc.SelectSingleNode("//Client").Attributes["Gender"].Value.ToLower())
            {
                case "male":
                    {
                        gender = 1;
                        break;
                    }
                case "female":
                    {
                        gender = 2;
                        break;
                    }
            }
            // Year 9999 marks an unknown birth date. On export, AddElement writes a year-9999 date
            // as "0000-00-00".
            DateTime dt = new DateTime(9999, 12, 12);
            // GetDateTimeFromLegacy returns "0000-00-00 00:00:00" for unparsable input, which is
            // unknown as well.
            string birthDate = GetDateTimeFromLegacy(legacyDoc.SelectSingleNode("//Client").Attributes["BirthDate"].Value);
            // Two tests: the raw attribute starting with "00", and the converted string being the
            // all-zero failure value.
            if (!legacyDoc.SelectSingleNode("//Client").Attributes["BirthDate"].Value.StartsWith("00") && !birthDate.StartsWith("0000"))
            {
                // The converted string always has the exact layout produced by
                // GetDateTimeFromLegacy, so this parse matches it.
                dt = DateTime.ParseExact(birthDate, "yyyy-MM-dd HH:mm:ss", new CultureInfo("EN-us", false), DateTimeStyles.AllowWhiteSpaces);
            }

            using (OleDbConnection mdbCon = new OleDbConnection(Config.MdbConnectionString))
            {
                mdbCon.Open();

                // Every attribute is read with .Value, so a missing attribute throws
                // NullReferenceException. That reaches ExtractXmlFileFromSclFile, which returns 0.
                LoadDemographicsIntoDB(mdbCon,
                    legacyDoc.SelectSingleNode("//Client").Attributes["PatientFirstName"].Value,   //fn
                    legacyDoc.SelectSingleNode("//Client").Attributes["PatientLastName"].Value,   //ln
                    legacyDoc.SelectSingleNode("//Client").Attributes["PatientMiddleName"].Value,   //mn
                    gender,       //gender
                    dt,   //dob
                    legacyDoc.SelectSingleNode("//Client").Attributes["Address1"].Value,   //add1
                    legacyDoc.SelectSingleNode("//Client").Attributes["Address2"].Value,   //add2
                    legacyDoc.SelectSingleNode("//Client").Attributes["State"].Value,     //st
                    legacyDoc.SelectSingleNode("//Client").Attributes["PostalCode"].Value,     //zip
                    legacyDoc.SelectSingleNode("//Client").Attributes["City"].Value,   //city
                    legacyDoc.SelectSingleNode("//Client").Attributes["HomeTelephone"].Value,     //ph
                    legacyDoc.SelectSingleNode("//Client").Attributes["WorkTelephone"].Value,     //pw
                    legacyDoc.SelectSingleNode("//Client").Attributes["Insurance1"].Value,   //INS1
                    legacyDoc.SelectSingleNode("//Client").Attributes["Insurance2"].Value,   //INS2
                    legacyDoc.SelectSingleNode("//Client").Attributes["Physician"].Value,   //PHI
                    legacyDoc.SelectSingleNode("//Client").Attributes["Referral"].Value,   //RFR
                    Convert.ToInt32(legacyDoc.SelectSingleNode("//Client").Attributes["ClientNo"].Value)); //Client ID
                mdbCon.Close();
            }
        }

        /// <summary>
        /// Turns a legacy archive that asks for a seed database into a normal XML import: copies
        /// the template XML to the input path, fills its Client element and then runs
        /// FillDBFromXmlFile.
        /// </summary>
        private void CreateMdbFromLegacyXML(string xmlLegacyFile)
        {
            string templatePath = Path.Combine(Config.EvderiaFolderFullPath, XML_OFFLINE_FILE_NAME);
            string noahFilePath = Path.Combine(Config.EvderiaFolderFullPath, XML_FILE_NAME);

            // File.Copy is called without overwrite. ExtractXmlFileFromSclFile deletes this same
            // path at its start, so in that flow no file is in the way.
            File.Copy(templatePath, noahFilePath);
            // we must load records into the xmlDocument created.
            XmlDocument xmlLegacyDoc = new XmlDocument();
            xmlLegacyDoc.Load(xmlLegacyFile);
            XmlDocument xmlNoahDoc = new XmlDocument();
            xmlNoahDoc.Load(noahFilePath);
            ReadDemographics(xmlLegacyDoc, xmlNoahDoc);
            // The document is saved before the import, because FillDBFromXmlFile reads the input
            // from disk.
            xmlNoahDoc.Save(noahFilePath);
            // The template, once filled with the legacy demographics, is loaded through the normal
            // XML-to-database path; a failed load fails the extraction.
            if (FillDBFromXmlFile() < 0)
            {
                throw new Exception("Loading the legacy demographics failed.");
            }
        }



        /// <summary>
        /// Copies the legacy Client attributes into the template's Client elements. Each target
        /// element has to exist in the template, or SelectSingleNode returns null and the
        /// assignment throws. ClientNo fills both ClientID and ClientNo.
        /// </summary>
        private void ReadDemographics(XmlDocument legacyDoc, XmlDocument noahDoc)
        {
            noahDoc.SelectSingleNode("//Client/ClientID").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["ClientNo"].Value;
            noahDoc.SelectSingleNode("//Client/ClientNo").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["ClientNo"].Value;
            // Dates are converted to "yyyy-MM-dd HH:mm:ss", the only layout InsertIntoDB parses.
            noahDoc.SelectSingleNode("//Client/CreateDate").InnerText = GetDateTimeFromLegacy(legacyDoc.SelectSingleNode("//Client").Attributes["CreateDate"].Value);
            noahDoc.SelectSingleNode("//Client/FirstName").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["PatientFirstName"].Value;
            noahDoc.SelectSingleNode("//Client/LastName").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["PatientLastName"].Value;
            noahDoc.SelectSingleNode("//Client/MiddleName").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["PatientMiddleName"].Value;
            noahDoc.SelectSingleNode("//Client/BirthDate").InnerText = GetDateTimeFromLegacy(legacyDoc.SelectSingleNode("//Client").Attributes["BirthDate"].Value);
            noahDoc.SelectSingleNode("//Client/Address1").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Address1"].Value;
            noahDoc.SelectSingleNode("//Client/Address2").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Address2"].Value;
            noahDoc.SelectSingleNode("//Client/Province").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["State"].Value;
            noahDoc.SelectSingleNode("//Client/PostalCode").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["PostalCode"].Value;
            noahDoc.SelectSingleNode("//Client/City").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["City"].Value;
            noahDoc.SelectSingleNode("//Client/HomeTelephone").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["HomeTelephone"].Value;
            noahDoc.SelectSingleNode("//Client/WorkTelephone").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["WorkTelephone"].Value;
            noahDoc.SelectSingleNode("//Client/Insurance1").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Insurance1"].Value;
            noahDoc.SelectSingleNode("//Client/Insurance2").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Insurance2"].Value;
            noahDoc.SelectSingleNode("//Client/Physician").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Physician"].Value;
            noahDoc.SelectSingleNode("//Client/Referral").InnerText = legacyDoc.SelectSingleNode("//Client").Attributes["Referral"].Value;

            // Same gender mapping as ReadDemographicsFromLegacyXML, written as text. Any other
            // value becomes "0".
            switch (legacyDoc.SelectSingleNode("//Client").Attributes["Gender"].Value.ToLower())
            {
                case "male":
                    {
                        noahDoc.SelectSingleNode("//Client/Gender").InnerText = "1";
                        break;
                    }
                case "female":
                    {
                        noahDoc.SelectSingleNode("//Client/Gender").InnerText = "2";
                        break;
                    }
                default:
                    {
                        noahDoc.SelectSingleNode("//Client/Gender").InnerText = "0";
                        break;
                    }
            }
        }




        /// <summary>
        /// This function checks if the input file is in xml format
        /// </summary>
        /// <param name="sclFileFullPath">file path</param>
        /// <returns>True if XML format</returns>
        private bool isXmlFile(string sclFileFullPath)
        {
            bool xmlFormat = false;

            // File.OpenText detects a byte-order mark, so it does not hide the "<?xml" prefix.
            // Only the first line is read.
            using (TextReader reader = File.OpenText(sclFileFullPath))
            {
                String line = reader.ReadLine();
                // A first line starting "<?xml" or "<EVDERIA" counts as XML, while leading spaces
                // do not. An empty file gives a null line, and the NullReferenceException makes
                // ExtractXmlFileFromSclFile return 0.
                xmlFormat = (line.StartsWith("<?xml") || line.StartsWith("<EVDERIA"));
                reader.Close();
            }
            return xmlFormat;
        }

        /// <summary>
        /// This function create an XML file from the content of the Database using the parent CO and the clinisc id readed from the xml file
        /// </summary>
        public void CreateXmlFromDB()
        {
            // Uses the configured database and working folder, the legacy parent company (empty
            // unless legacy data was loaded), no clinic ID, ImportDemographics set, and no
            // rethrow.
            CreateXmlFromDB(Config.MdbConnectionString, Config.SyncServiceWorkingFolderFullPath, Config.EvderiaID, _legacyParentCoID, null, true, false);
        }

        public void CreateXmlFromDB(String parentCo, String clinicId)
        {
            CreateXmlFromDB(Config.MdbConnectionString, Config.SyncServiceWorkingFolderFullPath, Config.EvderiaID, parentCo, clinicId, true, false);
        }

        /// <summary>
        /// This function create an XML file from the content of the Database
        /// </summary>
        public void CreateXmlFromDB(string mdbConnString, string outputDir, string evderiaId, string parentCo, string clinicId, bool ImportDemographics)
        {
            // Same as the full overload, with throwOnError false, so failures are only shown and
            // logged.
            CreateXmlFromDB(mdbConnString, outputDir, evderiaId, parentCo, clinicId, ImportDemographics, false);
        }

        /// <summary>
        /// This function create an XML file from the content of the Database
        /// </summary>
        public void CreateXmlFromDB(string mdbConnString, string outputDir, string evderiaId, string parentCo, string clinicId, bool ImportDemographics, bool throwOnError)
        {
            // Records the last stage reached. The error message and the log include it, which
            // tells where a failure happened.
            String debugReference = "0";
            String EvderiaPath = Config.EvderiaFolderFullPath;
            String mdbPathInput = Path.Combine(EvderiaPath, MDB_FILE_NAME);
            try
            {
                string locale;
                string postURL;
                int userID;
                int clientID;
                List<Field> userContext;
                String xmlPathOut;   // out xml file in Windows Noah path.

                // Both calls can throw FileNotFoundException when the SCL file is missing. The
                // catch below handles it with stage "0".
                locale = GetLocale();
                postURL = GetPostURL();

                // SCL file template
                string template = string.Format("<EVDERIA locale='{0}' postURL='{1}'/>", System.Security.SecurityElement.Escape(locale), System.Security.SecurityElement.Escape(postURL));
                XmlDocument dom = new XmlDocument();
                dom.LoadXml(template);
                XmlNode root = dom.DocumentElement;
                userContext = new List<Field>();

                debugReference = "1";

                // Compact DB before synchroning data

                try
                {
                    // A compaction failure is logged and the export goes on with the uncompacted
                    // file.
                    MDBUtil.CompactAccessDB(mdbConnString);
                }
                catch (Exception ex)
                {
                    Log.Instance.Write("CreateXmlFromDB - Error compacting MDB:", ex);
                }

                OleDbConnection cn = new OleDbConnection(mdbConnString);
                bool isUserTableUptoDate = true;
                String mdbName;
                try
                {
                    // The output name falls back to this: a data source ending in "data.mdb" gives
                    // "data".
                    mdbName = Path.GetFileNameWithoutExtension(cn.DataSource);
                    cn.Open();

                    XmlNode element;

                    if (_trackingInfo != null)
                    {
                        // ImportNode is needed because the clone belongs to another document. Its
                        // UserID is then replaced with the database value.
                        XmlNode importedNode = dom.ImportNode(_trackingInfo, true);
                        root.AppendChild(importedNode);
                        // GetUserIDFromDB opens its own connection from
                        // Config.MdbConnectionString, so these IDs come from the configured
                        // database even when another connection string is passed.
                        root.SelectSingleNode("User/UserID").InnerText = GetUserIDFromDB().ToString();
                        // False when the downloaded UserID differs from the one in the database.
                        // UserSetups is then left out of the export.
                        isUserTableUptoDate = _trackingInfo.SelectSingleNode("UserID").InnerText == GetUserIDFromDB().ToString();
                    }
                    else
                    {
                        debugReference = "2";
                        // No condition: every User row becomes a User element. Later steps use the
                        // first through SelectSingleNode.
                        InsertIntoXml(cn, false, root, "User", "User", null,
                            new Triplet("UserID", "UserID", DbType.Int32),
                            new Triplet("Initials", "Initials", DbType.String),
                            new Triplet("Name", "Name", DbType.String),
                            new Triplet("Password", "Password", DbType.String),
                            new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                            new Triplet("Rights", "Rights", DbType.Int32));
                    }
                    debugReference = "3";
                    
                    // Patch for rel3. Missing client or parent co Information => Use the one fill by the one of the noah instance for the mdb database. 
                    if (!NodeExistAndHasValue(root, "User/parentco_id"))
                    {
                        if (!String.IsNullOrEmpty(parentCo))
                        {
                            AddElement(root.SelectSingleNode("User"), "parentco_id", parentCo, root.SelectSingleNode("User/CreateDate"));
                        }
                        else
                        {
                            AddElement(root.SelectSingleNode("User"), "parentco_id", "", root.SelectSingleNode("User/CreateDate"));
                        }
                    }
                    // clinic_id goes right after parentco_id, which the step above has just
                    // ensured exists.
                    if (!NodeExistAndHasValue(root, "User/clinic_id"))
                    {
                        //clinic id is an optional setting.
                        if (!String.IsNullOrEmpty(clinicId))
                        {
                            AddElement(root.SelectSingleNode("User"), "clinic_id", clinicId, root.SelectSingleNode("User/parentco_id"));
                        }
                        else
                        {
                            AddElement(root.SelectSingleNode("User"), "clinic_id", "", root.SelectSingleNode("User/parentco_id"));
                        }
                    }

                    // SNNID always ends up holding evderiaId: added when absent or empty,
                    // overwritten otherwise.
                    if (!NodeExistAndHasValue(root.SelectSingleNode("User"), "SNNID"))
                    {
                        AddElement(root.SelectSingleNode("User"), "SNNID", evderiaId);
                    }
                    else
                    {
                        root.SelectSingleNode("User/SNNID").InnerText = evderiaId;
                    }

                    // An empty or non-numeric UserID throws FormatException here, which the catch
                    // reports with stage "3".
                    userID = Int32.Parse(root.SelectSingleNode("User/UserID").InnerText);

                    // Couple of clients have no information about CO, this will report some user data sync'ed in the COM
                    // that does not yet exists. To prevent the invalid error from COM we need to mark that we need to sync clients in a second stage.

                    element = null;
                    userContext.Clear();
                    userContext.Add(new Field("UserID", userID, DbType.Int32));
                    debugReference = "5";
                    // The stage "5" is set before "4" here, so a failure in this block is reported
                    // as stage "4".
                    if (isUserTableUptoDate)
                    {
                        debugReference = "4";
                        element = AddElement(root, "UserSetups", null);
                        // Rows are limited to this user by the UserID condition and preceded by
                        // one dummy element.
                        InsertIntoXml(cn, ADD_DUMMY, element, "UserSetup", "User Setup", userContext.ToArray(),
                            new Triplet("UserID", "UserID", DbType.Int32),
                            new Triplet("ModuleID", "ModuleID", DbType.Int32), // It's stupid to have to test for the feature at this level...
                            new Triplet("SetupData", "SetupData", DbType.Binary));
                    }

                    debugReference = "6";
                    // Client rows are filtered by UserID. Element and column names differ in
                    // places (Gender/Sex, Province/State, Insurance1/Alpha 1), and
                    // FillDBFromXmlFile uses the same pairs to map them back.
                    InsertIntoXml(cn, false, root, "Client", "Client", userContext.ToArray(),
                        new Triplet("ClientID", "ClientID", DbType.Int32),
                        new Triplet("ClientNo", "ClientNo", DbType.String),
                        new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                        new Triplet("FirstName", "FirstName", DbType.String),
                        new Triplet("MiddleName", "MiddleName", DbType.String),
                        new Triplet("LastName", "LastName", DbType.String),
                        new Triplet("Gender", "Sex", DbType.Int32),
                        new Triplet("BirthDate", "BirthDate", DbType.DateTime),
                        new Triplet("Address1", "Address1", DbType.String),
                        new Triplet("Address2", "Address2", DbType.String),
                        new Triplet("Province", "State", DbType.String),
                        new Triplet("PostalCode", "Zip", DbType.String),
                        new Triplet("City", "City", DbType.String),
                        new Triplet("HomeTelephone", "PhoneHome", DbType.String),
                        new Triplet("WorkTelephone", "PhoneWork", DbType.String),
                        new Triplet("PhoneFax", "PhoneFax", DbType.String),
                        new Triplet("Insurance1", "Alpha 1", DbType.String),
                        new Triplet("Insurance2", "Alpha 2", DbType.String),
                        new Triplet("Physician", "Alpha 3", DbType.String),
                        new Triplet("Referral", "Alpha 4", DbType.String),
                        new Triplet("CreatedBy", "Alpha 5", DbType.String));

                    XmlNode clientNode = root.SelectSingleNode("Client");
                    // Only the first Client element is used. No Client row leaves clientNode null
                    // and throws, with stage "6".
                    clientID = Int32.Parse(clientNode.SelectSingleNode("ClientID").InnerText);

                    debugReference = "7";
                    // The flag is written as "1" or "0" and placed after CreatedBy.
                    AddElement(root.SelectSingleNode("Client"), "ImportDemographics", ImportDemographics ? "1" : "0", root.SelectSingleNode("Client/CreatedBy"));

                    debugReference = "8";
                    element = AddElement(clientNode, "ClientSetups", null);
                    userContext.Clear();
                    userContext.Add(new Field("ClientID", clientID, DbType.Int32));

                    debugReference = "9";
                    // ClientSetups is filtered by ClientID and starts with a dummy element.
                    InsertIntoXml(cn, ADD_DUMMY, element, "ClientSetup", "Client Setup", userContext.ToArray(),
                        new Triplet("ClientID", "ClientID", DbType.Int32),
                        new Triplet("ModuleID", "ModuleID", DbType.Int32),
                        new Triplet("SetupData", "SetupData", DbType.Binary));

                    debugReference = "10";
                    element = AddElement(clientNode, "Sessions", null);
                    userContext.Clear();
                    userContext.Add(new Field("ClientID", clientID, DbType.Int32));

                    debugReference = "11";
                    InsertIntoXml(cn, ADD_DUMMY, element, "Session", "Session", userContext.ToArray(),
                        new Triplet("SessionID", "SessionID", DbType.Int32),
                        new Triplet("CreateDate", "CreateDate", DbType.DateTime));

                    // The dummy session is skipped, so only real sessions get an Actions child
                    // filled from their own SessionID.
                    XmlNodeList sessions = element.SelectNodes("Session[count(Dummy)=0]");
                    debugReference = "12";
                    foreach (XmlNode session in sessions)
                    {
                        int sessionID = Int32.Parse(session.SelectSingleNode("SessionID").InnerText);
                        element = AddElement(session, "Actions", null);
                        userContext.Clear();
                        userContext.Add(new Field("SessionID", sessionID, DbType.Int32));

                        debugReference = "13";
                        // InsertIntoXml reads only Element and Field, so the DbTypes listed here
                        // do not affect the export.
                        InsertIntoXml(cn, ADD_DUMMY, element, "Action", "Action", userContext.ToArray(),
                            new Triplet("ActionID", "ActionID", DbType.Int32),
                            new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                            new Triplet("LastModifiedDate", "LastModifiedDate", DbType.DateTime2),
                            new Triplet("ModuleID", "ModuleID", DbType.Int32),
                            new Triplet("DevTypeCode", "DevTypeCode", DbType.Int16),
                            new Triplet("DataTypeCode", "DataTypeCode", DbType.Int16),
                            new Triplet("DataFmtCodeStd", "DataFmtCodeStd", DbType.Int16),
                            new Triplet("DataFmtCodePriv", "DataFmtCodePriv", DbType.Int16),
                            new Triplet("Description", "Description", DbType.String),
                            new Triplet("PublicData", "PublicData", DbType.Binary),
                            new Triplet("PrivateData", "PrivateData", DbType.Binary),
                            new Triplet("Removed", "Removed", DbType.Boolean),
                            new Triplet("Hidden", "Hidden", DbType.Boolean),
                            new Triplet("Archived", "IsArchived", DbType.Boolean),
                            new Triplet("ActionGroup", "ActionGroup", DbType.DateTime));
                    }

                    debugReference = "14";
                    element = AddElement(root, "ActionReferences", null);
                    // No condition: every row of the table is exported, preceded by a dummy
                    // element.
                    InsertIntoXml(cn, ADD_DUMMY, element, "ActionReference", "ActionReference", null,
                            new Triplet("ActionID", "ActionID", DbType.Int32),
                            new Triplet("Reference", "Reference", DbType.Int32));

                    // WARNING: It is very important that this portion of the code appends the "ArchivedActions" node to the scl file.
                    // there exist COM-side dependent code that relies on the order of the arquived actions being after the action references.
                    debugReference = "15";
                    element = AddElement(root, "ArchivedActions", null);
                    InsertIntoXml(cn, ADD_DUMMY, element, "ArchivedAction", "ArchivedActions", null,
                            new Triplet("OriginalActionID", "OriginalActionID", DbType.Int32),
                            new Triplet("ArchivedActionID", "ArchivedActionID", DbType.Int32));
                }
                finally
                {
                    if (cn != null)
                    {
                        // The connection is disposed even when a step above throws.
                        cn.Dispose();
                    }
                }
                debugReference = "15";
                // Client 42 gives "42.xml", or "42_" plus the GUID with underscores when random
                // names are on. A stored ClientID of -1 names the file after the database instead.
                if (clientID != -1)
                {
                    if (_randomOutputFileName)
                    {
                        xmlPathOut = Path.Combine(outputDir, String.Format("{0}_{1}.xml", clientID.ToString(), Guid.NewGuid().ToString().Replace("-", "_")));
                    }
                    else
                    {
                        xmlPathOut = Path.Combine(outputDir, clientID.ToString() + ".xml");
                    }
                }
                else
                {
                    xmlPathOut = Path.Combine(outputDir, mdbName + ".xml");
                }

                if (File.Exists(xmlPathOut))
                {
                    File.Delete(xmlPathOut);
                }

                // ExtractXmlFileFromSclFile treats a same-named file in the backup folder as
                // pending data, so the copy there is removed and only the new working file
                // remains.
                String backupClientIDPath = Path.Combine(Config.SyncServiceBackupFolderFullPath, Path.GetFileName(xmlPathOut));

                if (File.Exists(backupClientIDPath))
                {
                    File.Delete(backupClientIDPath);
                }


                dom.Save(xmlPathOut);
            }
            catch(Exception e)
            {
                    // The database file is copied to the logs with client ID 0, which means no ID
                    // prefix. With throwOnError the exception is rethrown after logging.
                    if (!SilentMode)MessageBox.Show(String.Format(LocalizedStringTable.Msg_ErrorClosingBRIVAVIK_Format, debugReference, e.Message));
                    Log.Instance.Write("CreateXmlFromDB - debugReference:" + debugReference, e);
                    LogBrokenFile(mdbPathInput, 0);
                if (throwOnError)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// let t check if the node xok exist or if the inner xml is not empty.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private bool NodeExistAndHasValue(XmlNode root, string xpath)
        {

            // The xpath is relative to root. An element holding only whitespace still counts as
            // having a value, and an empty one does not.
            XmlNode xmlNode = root.SelectSingleNode(xpath);

            if (xmlNode == null)
            {
                return false;
            }

            return !String.IsNullOrEmpty(xmlNode.InnerXml);
        }

        private void LogBrokenFile(String filePath, int clientID)
        {
            try
            {
                // A null or empty path does nothing.
                if (String.IsNullOrEmpty(filePath))
                {
                    return;
                }
                string errorPath = Path.Combine(Config.IxdaviaFolderFullPath, "Logs");
                // The file name is prefixed with a timestamp and, when known, with the client ID,
                // for example "17-2310200903150 5EVDERIA.MDB". "hh" is a 12-hour clock, so a
                // morning and an afternoon failure in the same minute can produce the same name.
                String errorFilePath = DateTime.Now.ToString("ddMMyyyyhhmmss") + Path.GetFileName(filePath);

                if (clientID > 0)
                {
                    errorFilePath = clientID.ToString() + "-" + errorFilePath;
                }
                string errorFile = Path.Combine(errorPath, errorFilePath);

                // File.Copy does not overwrite. A name clash, like any other error, is ignored by
                // the empty catch, so logging never fails the caller.
                File.Copy(filePath, errorFile);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Fill the contents of the EVDERIA.MDB accesss file
        /// with the information provided in the NOAH.xml file received from
        /// Noah.
        /// </summary>
        public int FillDBFromXmlFile()
        {
            // Returns the imported client ID, or -1 on any failure. It stays -1 if the error
            // occurs before the Client row is read.
            int clientID = -1;
            string xmlFilePath = null;
            try
            {
                int userID;
                Dictionary<int, int> idsMapping = new Dictionary<int, int>();
                String EvderiaPath = Config.EvderiaFolderFullPath;
                string xmlPathInput = Path.Combine(EvderiaPath, XML_FILE_NAME);
                String emptyDb = Path.Combine(EvderiaPath, MDB_EMPTY_FILE_NAME);
                String newDb = Path.Combine(EvderiaPath, MDB_FILE_NAME);
                xmlFilePath = xmlPathInput;
                // The database is replaced by the empty template every time, so earlier contents
                // are discarded before the import.
                File.Copy(emptyDb, newDb, true);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlPathInput);

                XmlNode element = null;
                List<Field> context = new List<Field>();

                OleDbConnection cn = new OleDbConnection(Config.MdbConnectionString);
                try
                {
                    cn.Open();

                    // Uses the root's direct User child. Its UserID is passed as context, not as a
                    // triplet, so it becomes the first column of the insert.
                    element = xmlDoc.DocumentElement.SelectSingleNode("User");
                    userID = Int32.Parse(element.SelectSingleNode("UserID").InnerText);
                    context.Clear();
                    context.Add(new Field("UserID", userID, DbType.Int32));
                    // Lengths truncate the strings: Initials is cut to 3 characters and Name to
                    // 30.
                    InsertIntoDB(cn, element, "[User]", context,
                            new Triplet("Initials", "Initials", DbType.String, 3),
                            new Triplet("Name", "Name", DbType.String, 30),
                            new Triplet("Password", "Password", DbType.String, 20),
                            new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                            new Triplet("Rights", "Rights", DbType.Int32));

                    // Dummy placeholders from the export are skipped. Each setup row gets the same
                    // UserID from context.
                    XmlNodeList userSetups = xmlDoc.SelectNodes("//UserSetups/UserSetup[count(Dummy)=0]");
                    foreach (XmlNode userSetup in userSetups)
                    {
                        InsertIntoDB(cn, userSetup, "[User Setup]", context,
                            new Triplet("ModuleID", "ModuleID", DbType.Int32),
                            new Triplet("SetupData", "SetupData", DbType.Binary));
                    }

                    element = xmlDoc.DocumentElement.SelectSingleNode("Client");
                    // Context still holds UserID, so the Client row is written with the user's ID
                    // plus the triplet columns.
                    InsertIntoDB(cn, element, "[Client]", context,
                            new Triplet("ClientID", "ClientID", DbType.Int32),
                            new Triplet("ClientNo", "ClientNo", DbType.String, 255),
                            new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                            new Triplet("FirstName", "FirstName", DbType.String, 255),
                            new Triplet("MiddleName", "MiddleName", DbType.String, 255),
                            new Triplet("LastName", "LastName", DbType.String, 255),
                            new Triplet("Gender", "Sex", DbType.Int32),
                            new Triplet("BirthDate", "BirthDate", DbType.DateTime),
                            new Triplet("Address1", "Address1", DbType.String, 255),
                            new Triplet("Address2", "Address2", DbType.String, 255),
                            new Triplet("Province", "State", DbType.String, 255),
                            new Triplet("PostalCode", "Zip", DbType.String, 255),
                            new Triplet("City", "City", DbType.String, 255),
                            new Triplet("HomeTelephone", "PhoneHome", DbType.String, 255),
                            new Triplet("WorkTelephone", "PhoneWork", DbType.String, 255),
                            new Triplet("PhoneFax", "PhoneFax", DbType.String, 255),
                            new Triplet("Insurance1", "Alpha 1", DbType.String, 255),
                            new Triplet("Insurance2", "Alpha 2", DbType.String, 255),
                            new Triplet("Physician", "Alpha 3", DbType.String, 255),
                            new Triplet("Referral", "Alpha 4", DbType.String, 255),
                            new Triplet("CreatedBy", "Alpha 5", DbType.String));

                    // REVIEW: This mapping mechanism is unnecesary. Both databases will contain the ClientId already.
                    // INFO: Get the client ID so we can identified the XML file
                    clientID = Int32.Parse(element.SelectSingleNode("ClientID").InnerText);
                    context.Clear();
                    context.Add(new Field("ClientID", clientID, DbType.Int32));

                    // Load client settings.
                    XmlNodeList clientSetups = xmlDoc.DocumentElement.SelectNodes("//ClientSetups/ClientSetup[count(Dummy)=0]");
                    foreach (XmlNode clientSetup in clientSetups)
                    {
                        InsertIntoDB(cn, clientSetup, "[Client Setup]", context,
                                new Triplet("ModuleID", "ModuleID", DbType.Int32),
                                new Triplet("SetupData", "SetupData", DbType.Binary));
                    }

                    // load sessions
                    int actualSessionID;
                    int actualActionID;

                    XmlNodeList sessions = xmlDoc.DocumentElement.SelectNodes("//Sessions/Session[count(Dummy)=0]");
                    foreach (XmlNode session in sessions)
                    {
                        context.Clear();
                        context.Add(new Field("ClientID", clientID, DbType.Int32));
                        InsertIntoDB(cn, session, "[Session]", context,
                                new Triplet("CreateDate", "CreateDate", DbType.DateTime));
                        // SessionID is not inserted, so the database assigns it, and the highest
                        // ID is read back as the new row. With the empty template, the first
                        // session saved as 7 in the XML becomes 1.
                        actualSessionID = GetMaxOf("Session", "SessionID", cn);

                        context.Clear();
                        // Each action gets the user's ID and the new session ID instead of the
                        // values in the XML.
                        context.Add(new Field("UserID", userID, DbType.Int32));
                        context.Add(new Field("SessionID", actualSessionID, DbType.Int32));

                        XmlNodeList actions = session.SelectNodes("Actions/Action[count(Dummy)=0]");
                        foreach (XmlNode action in actions)
                        {
                            InsertIntoDB(cn, action, "[Action]", context,
                                new Triplet("CreateDate", "CreateDate", DbType.DateTime),
                                new Triplet("LastModifiedDate", "LastModifiedDate", DbType.DateTime),
                                new Triplet("ModuleID", "ModuleID", DbType.Int32),
                                new Triplet("DevTypeCode", "DevTypeCode", DbType.Int16),
                                new Triplet("DataTypeCode", "DataTypeCode", DbType.Int16),
                                new Triplet("DataFmtCodeStd", "DataFmtCodeStd", DbType.Int16),
                                new Triplet("DataFmtCodePriv", "DataFmtCodePriv", DbType.Int16),
                                new Triplet("Description", "Description", DbType.String, 64),
                                new Triplet("PublicData", "PublicData", DbType.Binary),
                                new Triplet("PrivateData", "PrivateData", DbType.Binary),
                                new Triplet("Removed", "Removed", DbType.Boolean),
                                new Triplet("Hidden", "Hidden", DbType.Boolean),
                                new Triplet("ActionGroup", "ActionGroup", DbType.DateTime));
                            // Same read-back for ActionID. The map keeps old-to-new pairs so that
                            // references can be rewritten later.
                            actualActionID = GetMaxOf("Action", "ActionID", cn);
                            int action_older_id = Int32.Parse(action.SelectSingleNode("ActionID").InnerText);
                            // Dictionary.Add throws on a repeated old ActionID, which fails the
                            // whole import and returns -1.
                            idsMapping.Add(action_older_id, actualActionID);
                        }
                    }

                    XmlNodeList actionReferences = xmlDoc.DocumentElement.SelectNodes("//ActionReferences/ActionReference[count(Dummy)=0]");
                    foreach (XmlNode refAction in actionReferences)
                    {
                        int action_older_id = Int32.Parse(refAction.SelectSingleNode("ActionID").InnerText);
                        int action_older_ref = Int32.Parse(refAction.SelectSingleNode("Reference").InnerText);

                        // Only references whose two ends were both imported are kept. If old 12
                        // became 3 and old 15 became 4, the pair (12,15) is stored as (3,4);
                        // others are dropped.
                        if (idsMapping.ContainsKey(action_older_id) && idsMapping.ContainsKey(action_older_ref))
                        {
                            context.Clear();
                            context.Add(new Field("ActionID", idsMapping[action_older_id], DbType.Int32));
                            context.Add(new Field("Reference", idsMapping[action_older_ref], DbType.Int32));

                            // No triplets are given: both columns come from the mapped context
                            // values.
                            InsertIntoDB(cn, refAction, "ActionReference", context);
                        }
                    }

                    cn.Close();
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Dispose();
                    }
                }

                return clientID;

            }
            catch (Exception ex)
            {
                // The XML input is copied to the logs with the client ID as prefix when known. The
                // partly filled database stays in place.
                LogBrokenFile(xmlFilePath, clientID);
                Log.Instance.Write("FillDBFromXmlFile", ex);
            }
            return -1;
        }

        private int GetMaxOf(string table, string field, OleDbConnection cn)
        {
            // Returns the largest value of the field by sorting descending and taking one row. An
            // empty table returns 0.
            using (OleDbCommand cmd = cn.CreateCommand())
            {
                StringBuilder sql = new StringBuilder(256);
                sql.Append("select top 1 [");
                sql.Append(field);
                sql.Append("] from [");
                sql.Append(table);
                sql.Append("] order by [");
                sql.Append(field);
                sql.Append("] desc");

                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql.ToString();

                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        return dr.GetInt32(0);
                    }
                    return 0;
                }
            }
        }

        private void InsertIntoDB(OleDbConnection cn, XmlNode node, string table, List<Field> context, params Triplet[] list)
        {
            StringBuilder sb = new StringBuilder(2048);
            StringBuilder values = new StringBuilder(2048);

            sb.Append("insert into ");
            sb.Append(table);
            sb.Append(" (");

            using (OleDbCommand cm = cn.CreateCommand())
            {
                bool hasFields = false;

                foreach (Field field in context)
                {
                    if (hasFields)
                    {
                        sb.Append(",[");
                    }
                    else
                    {
                        sb.Append("[");
                        hasFields = true;
                    }
                    sb.Append(field.Name);
                    sb.Append("]");

                    AddParameter(cm, field.Name, field.Value, field.Type);
                }

                foreach (Triplet triplet in list)
                {
                    if (hasFields)
                    {
                        sb.Append(",[");
                    }
                    else
                    {
                        sb.Append("[");
                        hasFields = true;
                    }

                    sb.Append(triplet.Field);
                    sb.Append("]");
                    string value = string.Empty;
                    // A missing element gives an empty string, handled per type below.
                    if (node.SelectNodes(triplet.Element).Count != 0)
                    {
                        value = node.SelectSingleNode(triplet.Element).InnerText;
                    }

                    switch (triplet.Type)
                    {
                        case DbType.Binary:
                            // The text is base64, as AddElement writes it. Empty text becomes a
                            // database null.
                            byte[] val = value == null || value.Length == 0 ? null : Convert.FromBase64String(value);
                            if (val != null)
                            {
                                AddParameter(cm, triplet.Field, val, DbType.Binary);
                            }
                            else
                            {
                                AddParameter(cm, triplet.Field, DBNull.Value, DbType.Binary);
                            }
                            break;
                        case DbType.String:
                            // An empty string is stored as an empty string, not as null.
                            if (string.IsNullOrEmpty(value))
                            {
                                AddParameter(cm, triplet.Field, string.Empty, DbType.String);
                            }
                            else
                            {
                                // UnescapeXML reverses the EscapeXML done on export. Truncation
                                // comes after it, so Length 3 turns "Administrator" into "Adm".
                                value = Util.UnescapeXML(value);
                                if (triplet.Length != -1)
                                {
                                    AddParameter(cm, triplet.Field, Left(value, triplet.Length), DbType.String);
                                }
                                else
                                {
                                    AddParameter(cm, triplet.Field, value, DbType.String);
                                }
                            }
                            break;
                        case DbType.Boolean:
                            if (String.IsNullOrEmpty(value))
                            {
                                AddParameter(cm, triplet.Field, DBNull.Value, DbType.Date);
                            }
                            else
                            {
                                // ToBool accepts "1", "t" or "true" style values; anything else
                                // that Convert.ToBoolean rejects throws FormatException.
                                AddParameter(cm, triplet.Field, ToBool(value), DbType.Boolean);
                            }
                            break;
                        case DbType.Int16:
                            if (string.IsNullOrEmpty(value))
                            {
                                AddParameter(cm, triplet.Field, DBNull.Value, DbType.Date);
                            }
                            else
                            {
                                // Parsing throws on text outside the Int16 range or not numeric,
                                // which fails the whole import.
                                AddParameter(cm, triplet.Field, Int16.Parse(value), DbType.Int16);
                            }
                            break;
                        case DbType.Int32:
                            if (string.IsNullOrEmpty(value))
                            {
                                AddParameter(cm, triplet.Field, DBNull.Value, DbType.Date);
                            }
                            else
                            {
                                AddParameter(cm, triplet.Field, Int32.Parse(value), DbType.Int32);
                            }
                            break;
                        case DbType.DateTime:
                           if (string.IsNullOrEmpty(value))
                            {
                                AddParameter(cm, triplet.Field, DBNull.Value, DbType.Date);
                            }
                            else
                            {
                                DateTime date = new DateTime(1899, 12, 30, 0, 0, 0);

                                // A value starting with "0", such as "0000-00-00" from export or
                                // the all-zero legacy result, skips parsing and keeps the fixed
                                // date above.
                                if (!value.StartsWith("0"))
                                {
                                    // Any other value has to match this exact layout, or
                                    // FormatException ends the import.
                                    date = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", new CultureInfo("EN-us", false), DateTimeStyles.AllowWhiteSpaces);
                                }
                                AddParameter(cm, triplet.Field, date, DbType.DateTime);
                            }
                             break;
                        default:
                            // Only the six types above are handled. Any other type, such as
                            // DateTime2, throws.
                            throw new FormatException();
                    }
                }
                // Reset so the values list gets no leading comma.
                hasFields = false;
                sb.Append(") values (");
                foreach (Field field in context)
                {
                    if (hasFields)
                    {
                        sb.Append(",[@");
                    }
                    else
                    {
                        sb.Append("[@");
                        hasFields = true;
                    }
                    sb.Append(field.Name);
                    sb.Append("]");
                }

                foreach (Triplet triplet in list)
                {
                    if (hasFields)
                    {
                        sb.Append(",[@");
                    }
                    else
                    {
                        sb.Append("[@");
                        hasFields = true;
                    }
                    sb.Append(triplet.Field);
                    sb.Append("]");
                }
                sb.Append(")");

                cm.CommandType = CommandType.Text;
                cm.CommandText = sb.ToString();
                cm.ExecuteNonQuery();
            }
            return;
        }

        /// <summary>
        /// One-character values: "1", "t" and "T" are true, all others false. Longer values go to
        /// Convert.ToBoolean, which accepts "True" or "false" in any case and throws on anything
        /// else.
        /// </summary>
        private bool ToBool(String str)
        {
            bool boolVal = true;
            if (str.Length == 1)
            {
                // Boolean in Noah XML documents are 0 or 1, so a boolean parse did not work.
                boolVal = (str.ToLower() == "t" || str.ToLower() == "1");
            }
            else
            {
                boolVal = Convert.ToBoolean(str);
            }
            return boolVal;
        }

        private string Left(string value, int length)
        {
            // Strings shorter than or equal to the limit come back whole.
            if (value.Length < length)
            {
                return value;
            }
            return value.Substring(0, length);
        }

        private void AddParameter(OleDbCommand cm, string name, object value, DbType type)
        {
            // The DbType is set explicitly instead of being inferred from the value.
            OleDbParameter p = new OleDbParameter(name, value);
            p.DbType = type;

            // Byte arrays and strings get their exact length as Size. A null or DBNull value keeps
            // the default size.
            if (type == DbType.Binary)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    p.Size = bytes.Length;
                }
            }
            else if (type == DbType.String)
            {
                string str = value as string;
                if (str != null)
                {
                    p.Size = str.Length;
                }
            }
            cm.Parameters.Add(p);
        }

        private XmlNode AddElement(XmlNode parent, string name, object value)
        {
            return AddElement(parent, name, value, null);
        }

        /// <summary>
        /// insertAfterThis has to be a child of parent. When it is null, the new element is
        /// appended last.
        /// </summary>
        private XmlNode AddElement(XmlNode parent, string name, object value, XmlNode insertAfterThis)
        {

            XmlNode node = parent.OwnerDocument.CreateElement(name);
            if (insertAfterThis != null)
            {
                parent.InsertAfter(node, insertAfterThis);
            }
            else
            {
                parent.AppendChild(node);
            }
            if (value is System.Byte[])
            {
                // Base64 text, which InsertIntoDB decodes on import.
                node.InnerText = Convert.ToBase64String(value as byte[]);
            }
            else if (value is System.DateTime)
            {
                // Clear out dates set to 1/1/9999 which will put our sync sservice in a loop.
                if (((DateTime)value).Year == 9999)
                {
                    node.InnerText = "0000-00-00";
                }
                else
                {
                    node.InnerText = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            else if (value != null)
            {                
                // Non-printable characters become "?" before escaping. InsertIntoDB unescapes on
                // import, so the "?" replacement is the only lasting change. A null value leaves
                // the element empty.
                node.InnerText = Util.EscapeXML(Util.ReplaceNonPrintableChars(value.ToString(),"?"));
            }
            return node;
        }

        private void InsertIntoXml(OleDbConnection cn, bool addDummy, XmlNode parent, string element, string table, Field[] condition, params Triplet[] list)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.Append("select ");
            bool found;

            using (OleDbCommand cm = cn.CreateCommand())
            {
                found = false;
                foreach (Triplet triplet in list)
                {
                    if (found)
                    {
                        sb.Append(",[");
                    }
                    else
                    {
                        sb.Append("[");
                        found = true;
                    }
                    sb.Append(triplet.Field);
                    sb.Append("]");
                }

                sb.Append(" from [");
                sb.Append(table);
                sb.Append("]");

                // A null or empty condition array reads the whole table.
                if (condition != null && condition.Length != 0)
                {
                    found = false;
                    sb.Append(" where ");
                    foreach (Field field in condition)
                    {
                        if (found)
                        {
                            sb.Append(" and [");
                        }
                        else
                        {
                            sb.Append("[");
                            found = true;
                        }
                        sb.Append(field.Name);
                        sb.Append("] = [@");
                        sb.Append(field.Name);
                        sb.Append("]");

                        AddParameter(cm, field.Name, field.Value, field.Type);
                    }
                }

                cm.CommandType = CommandType.Text;
                cm.CommandText = sb.ToString();
                using (OleDbDataReader dr = cm.ExecuteReader())
                {
                    // The dummy is added even when the query returns no rows, so the collection
                    // has at least one child.
                    if (addDummy)
                    {
                        XmlNode node = AddElement(parent, element, null);
                        AddElement(node, "Dummy", 1);
                    }
                    if (dr.Read())
                    {
                        do
                        {
                            XmlNode node = AddElement(parent, element, null);
                            foreach (Triplet triplet in list)
                            {
                                Object value = dr[triplet.Field];
                                if (value != null && value != DBNull.Value)
                                {
                                    AddElement(node, triplet.Element, value);
                                }
                                else
                                {
                                    // A database null becomes an empty element, which InsertIntoDB
                                    // turns back into null or empty text on import.
                                    AddElement(node, triplet.Element, string.Empty);
                                }
                            }
                        } while (dr.Read());
                    }
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Updates the existing Client row of the unpacked legacy database. The row is matched on
        /// ClientID using the archive's ClientNo.
        /// </summary>
        private void LoadDemographicsIntoDB(OleDbConnection cn, string fn, string ln, string mn, int gender, DateTime dob, string add1, string add2, string st, string zip, string city, string ph, string pw, string ins1, string ins2, string phi, string rfr, int clientNo)
        {
            try
            {

                // Parameters are positional: the order of prms must match the order of the
                // placeholders. Insurance, physician and referral go to Alpha 1 to 4, as on import
                // and export.
                string strUpdate = "Update [Client] set FirstName=? , LastName=?,MiddleName= ?,Sex= ?,BirthDate= ?,Address1=?,Address2= ?,State= ?,Zip= ?,City= ?,PhoneHome= ?,PhoneWork= ?, [Alpha 1]= ?, [Alpha 2]= ? , [Alpha 3]= ? , [Alpha 4]= ? where ClientID=?";

                OleDbParameter[] prms = new OleDbParameter[]
                {
                        MDBUtil.GetParameter("?FirstName", fn, DbType.String),
                        MDBUtil.GetParameter("?LastName", ln, DbType.String),
                        MDBUtil.GetParameter("?MiddleName", mn, DbType.String),
                        MDBUtil.GetParameter("?Sex", gender, DbType.Int16),
                        MDBUtil.GetParameter("?BirthDate", dob, DbType.Date),
                        MDBUtil.GetParameter("?Address1", add1, DbType.String),
                        MDBUtil.GetParameter("?Address2", add2, DbType.String),
                        MDBUtil.GetParameter("?State", st, DbType.String),
                        MDBUtil.GetParameter("?Zip", zip, DbType.String),
                        MDBUtil.GetParameter("?City", city, DbType.String),
                        MDBUtil.GetParameter("?PhoneHome", ph, DbType.String),
                        MDBUtil.GetParameter("?PhoneWork", pw, DbType.String),
                        MDBUtil.GetParameter("?Alpha1", ins1, DbType.String),
                        MDBUtil.GetParameter("?Alpha2", ins2, DbType.String),
                        MDBUtil.GetParameter("?Alpha3", phi, DbType.String),
                        MDBUtil.GetParameter("?Alpha4", rfr, DbType.String),
                        MDBUtil.GetParameter("?ClientID", clientNo, DbType.Int32) //In a future version this field will be an string.
                };
                MDBUtil.ExecuteNonQuery(strUpdate, cn, prms);

            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown. It passes through
                // ReadDemographicsFromLegacyXML to ExtractXmlFileFromSclFile, which returns 0.
                Log.Instance.Write("LoadDemographicsIntoDB", ex);
                throw ex;
            }
        }
    }
}
