/*
 * Starts external programs through the shell so they can be elevated. The overloads fill in
 * defaults and all funnel into the four-argument version, which shows a normal window and waits
 * for exit unless told otherwise. When waiting, a non-zero exit code becomes
 * OperationCanceledException, as does a Win32Exception from a failed start.
 */
using System;
using System.Diagnostics;

namespace BRIVAVIK.Installer.Common
{
    public class ProcessHelper
    {
        public static void LaunchProces(string ExeName, string arguments)
        {
            LaunchProces(ExeName, arguments, false);
        }
        
        public static void LaunchProcessNoWait(string ExeName, string arguments)
        {
            // Disposing the Process object right after the start releases its handle without
            // stopping the program.
            LaunchProces(ExeName, arguments, false, false);
        }
        
        public static void LaunchProces(string ExeName, string arguments, bool hiddenWindow)
        {
            LaunchProces(ExeName, arguments, hiddenWindow, true);
        }

        public static void LaunchProces(string ExeName, string arguments, bool hiddenWindow, bool WaitForFinish)
        {
            ProcessStartInfo theInfo = new ProcessStartInfo();
            theInfo.Arguments = arguments;
            theInfo.FileName = ExeName;
            // With the shell in use, output cannot be redirected, so failure messages carry no
            // text from the program, only the fact that it failed.
            theInfo.UseShellExecute = true; //Required to be able to RunAs admin.
            if(Environment.OSVersion.Version.Major>5) 
                theInfo.Verb = "runas"; //This is required in Vista and Win7, but not in XP
            if (hiddenWindow)
                theInfo.WindowStyle = ProcessWindowStyle.Hidden;
            else
                theInfo.WindowStyle = ProcessWindowStyle.Normal;
            theInfo.CreateNoWindow = true;
            try
            {
                using (Process proc = Process.Start(theInfo))
                {
                    if(WaitForFinish)
                    {
                        proc.WaitForExit();
                        // Only reached when waiting; an exit code of 0 counts as success, and
                        // anything else, including 1, throws.
                        if (proc.ExitCode != 0)
                            throw new OperationCanceledException("Process cancelled or finished with errors");
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                throw new OperationCanceledException("Process cancelled by user", ex);
            }

        }
    }
}
