using System;
using System.IO;
using System.Windows.Forms;
using EVDERIA.Com;
using EVDERIA.Common;

namespace ToolsExample
{
    /// <summary>
    /// Opens an SCL/XML download with EVDERIA.Com's Tools in SilentMode: extracts it, loads it into
    /// EVDERIA.mdb and exports the database to the sync service's working folder. With --wait it then
    /// shows the FileSubmitedScreen dialog until the sync service takes the written file.
    /// Usage: mono ToolsExample.exe [--wait] [scl-file]   (default: the sample.xml beside the program)
    /// </summary>
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            bool wait = args.Length > 0 && args[0] == "--wait";
            if (wait)
            {
                args = Array.FindAll(args, a => a != "--wait");
            }
            string scl = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.xml");
            Tools tools = Tools.Instance;
            tools.SilentMode = true;

            if (tools.ExtractXmlFileFromSclFile(Path.GetFullPath(scl), false) == 0)
            {
                Console.Error.WriteLine("Cannot read {0}; see {1}", scl, Path.Combine(Config.IxdaviaFolderFullPath, "Logs"));
                return 1;
            }
            int clientID = tools.FillDBFromXmlFile();
            Console.WriteLine("ClientID: {0}", clientID);
            if (clientID < 0)
            {
                return 1;
            }

            tools.CreateXmlFromDB();
            string written = Path.Combine(Config.SyncServiceWorkingFolderFullPath, clientID + ".xml");
            Console.WriteLine(File.Exists(written) ? "Written: " + written : "Export failed; see the log");
            if (wait && File.Exists(written))
            {
                FileSubmitedScreen screen = new FileSubmitedScreen();
                screen.filePath = written;
                Application.Run(screen);
                Console.WriteLine(File.Exists(written) ? "Still queued" : "Taken by the sync service");
                return 0;
            }
            return File.Exists(written) ? 0 : 1;
        }
    }
}
