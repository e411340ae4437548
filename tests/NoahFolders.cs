using System;
using System.Diagnostics;
using System.IO;

namespace NoahSync4.Tests
{
    /// <summary>
    /// Noah's settings folder, which the code names both Privevex\Noah and Privevex\noah: on Linux
    /// noah is made a link to Noah, as the README's setup does.
    /// </summary>
    static class NoahFolders
    {
        public static string Prepare()
        {
            {
                string common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string noah = Path.Combine(common, "Privevex", "Noah");
                Directory.CreateDirectory(noah);
                string lower = Path.Combine(common, "Privevex", "noah");
                if (Directory.Exists(lower) && (new DirectoryInfo(lower).Attributes & FileAttributes.ReparsePoint) == 0)
                    Directory.Delete(lower, true);
                if (!Directory.Exists(lower))
                    Process.Start("ln", "-s Noah " + lower).WaitForExit();
                return noah;
            }
        }
    }
}
