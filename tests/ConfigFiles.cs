using System.IO;
using System.Reflection;
using EVDERIA.Common;
using Xunit;

// Config and LocalizedStringTable keep process-wide state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NoahSync4.Tests
{
    /// <summary>Writes the shared and override config files and makes Config read them anew.</summary>
    static class ConfigFiles
    {
        public static void Write(string shared, string overriden)
        {
            File.WriteAllText(Config.ConfigFilePath, "<BRIVAVIK_Config><Settings>" + shared + "</Settings></BRIVAVIK_Config>");
            if (overriden == null)
                File.Delete(Config.OverridenConfigFilePath);
            else
                File.WriteAllText(Config.OverridenConfigFilePath, "<BRIVAVIK_Config><Settings>" + overriden + "</Settings></BRIVAVIK_Config>");
            foreach (string field in new[] { "_paramsDoc", "_overridenParamsDoc" })
                typeof(Config).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static string Setting(string name, string value)
        {
            return "<Setting Name=\"" + name + "\" Value=\"" + value + "\"/>";
        }
    }
}
