using System;
using System.IO;
using System.Reflection;
using Privevex.Noah.BusinessAPI;

namespace ValvaVex.BusinessSytem
{
    static class Program
    {
        /// <summary>
        /// `register`, as the installer starts it, registers this program as Noah's preferred
        /// business system; the exit code is 0 when that worked.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "register")
            {
                string exePath = Assembly.GetEntryAssembly().Location;
                return BusinessAPI.RegisterNoahApp("Ixdavia", "Ixdavia NOAH Sync 4", NoahAppType.BusinessSystem, exePath, Path.GetDirectoryName(exePath), "", true) ? 0 : 1;
            }
            Console.Error.WriteLine("usage: ValvaVex.BusinessSystem.exe register");
            return 2;
        }
    }
}
