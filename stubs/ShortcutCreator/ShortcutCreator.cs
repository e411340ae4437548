// Stand-in for the installer launcher BRIVAVIKInstaller.ShortcutCreator.exe, which is not in this
// code (the uninstaller starts its copy, BRIVAVIKInstaller.ShortcutCreator_.exe, to remove Noah 4).
// It only records that it was started: one line with the time, its own path and its arguments is
// appended to ShortcutCreator.log beside it.
using System;
using System.IO;
using System.Reflection;

namespace BRIVAVIKInstaller.ShortcutCreator
{
    static class Program
    {
        static void Main(string[] args)
        {
            string exe = Assembly.GetEntryAssembly().Location;
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(exe), "ShortcutCreator.log"),
                string.Format("{0:s} {1} {2}{3}", DateTime.Now, Path.GetFileName(exe), string.Join(" ", args), Environment.NewLine));
        }
    }
}
