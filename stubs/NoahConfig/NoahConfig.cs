// Stand-in for Noah 4's configuration tool NoahConfig.exe, as the installer starts it:
//   NoahConfig.exe -dbif="<path of the database layer assembly>"
// writes the path into the Noah server's ServerSettings.xml, in the element that the CoreUtil
// stand-in (stubs/CoreUtil) reads, keeping the rest of the file.
using System;
using System.IO;
using System.Xml;
using CoreUtil;

namespace NoahConfig
{
    static class Program
    {
        static int Main(string[] args)
        {
            foreach (string arg in args)
            {
                if (!arg.StartsWith("-dbif=", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string dbif = arg.Substring("-dbif=".Length).Trim('"');

                XmlDocument doc = new XmlDocument();
                if (File.Exists(ServerSettings.FilePath))
                {
                    doc.Load(ServerSettings.FilePath);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ServerSettings.FilePath));
                    doc.LoadXml("<ServerSettings/>");
                }
                XmlNode node = doc.SelectSingleNode("/ServerSettings/ManagedDatabaseInterface");
                if (node == null)
                {
                    node = doc.DocumentElement.AppendChild(doc.CreateElement("ManagedDatabaseInterface"));
                }
                node.InnerText = dbif;
                doc.Save(ServerSettings.FilePath);
                return 0;
            }
            Console.Error.WriteLine("usage: NoahConfig.exe -dbif=\"<database layer assembly>\"");
            return 1;
        }
    }
}
