// Stand-in for the Noah 4 server's CoreUtil.ServerSettings: the server settings read from
// Privevex/noah/ServerSettings.xml under CommonApplicationData, the file NoahConfig writes.
// The database layer's path is the text of the ManagedDatabaseInterface element:
//   <ServerSettings><ManagedDatabaseInterface>/path/BRIVAVIK.MDB.DbLayer.dll</ManagedDatabaseInterface></ServerSettings>
using System;
using System.IO;
using System.Xml;

namespace CoreUtil
{
    public class ServerSettings
    {
        private static readonly ServerSettings _instance = new ServerSettings();

        public static ServerSettings Instance
        {
            get { return _instance; }
        }

        public static string FilePath
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Privevex"), "noah"), "ServerSettings.xml");
            }
        }

        /// <summary>The database layer assembly the server loads, or null when the file does not name one.</summary>
        public string ManagedDatabaseInterface
        {
            get
            {
                if (!File.Exists(FilePath))
                    return null;
                XmlDocument doc = new XmlDocument();
                doc.Load(FilePath);
                XmlNode node = doc.SelectSingleNode("/ServerSettings/ManagedDatabaseInterface");
                return node == null ? null : node.InnerText;
            }
        }
    }
}
