/*
 * Starts an external program through the shell and can block until it exits. On Windows major
 * versions above 5 it also asks for elevation. The three short overloads all forward to the
 * four-argument method, fixing window visibility and whether to wait. A Win32Exception during
 * launch and a nonzero exit code both reach callers as OperationCanceledException.
 */
using System;
using System.Diagnostics;

namespace BRIVAVIK.Installer.Common
{
    public class ProcessHelper
    {
        public static void LaunchProces(string ExeName, string arguments)
        {
            LaunchProces(ExeName, arguments, false,true);
        }
        public static void LaunchProcessNoWait(string ExeName, string arguments)
        {
            LaunchProces(ExeName, arguments, false, false);
        }

        public static void LaunchProces(string ExeName, string arguments, bool hiddenWindow)
        {
            LaunchProces(ExeName, arguments, hiddenWindow,true);
        }

        public static void LaunchProces(string ExeName, string arguments,bool hiddenWindow,bool WaitForFinish)
        {
            ProcessStartInfo pi = new ProcessStartInfo();
            pi.Arguments = arguments;
            pi.FileName = ExeName;
            pi.UseShellExecute = true;
            // With UseShellExecute set, the "runas" verb requests elevation; a major version of 5
            // or lower skips it.
            if (Environment.OSVersion.Version.Major > 5)
            {
                pi.Verb = "runas";
            }
            if (hiddenWindow)
            {
                pi.WindowStyle = ProcessWindowStyle.Hidden;
            }
            else
            {
                pi.WindowStyle = ProcessWindowStyle.Normal;
            }

            pi.CreateNoWindow = true;
            try
            {
                using (Process p = Process.Start(pi))
                {
                    // When not waiting, the exit code is never read, so a failing child process
                    // goes unreported.
                    if (WaitForFinish)
                    {
                        p.WaitForExit();
                        if (p.ExitCode != 0)
                        {
                            throw new OperationCanceledException("Process cancelled or finished with errors");
                        }
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                // A Win32Exception, such as a declined elevation prompt, is rethrown as the same
                // type used for a nonzero exit, with the original kept as inner exception.
                throw new OperationCanceledException("Process cancelled by user", win32Exception);
            }

        }

    }
}
