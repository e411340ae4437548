// Stand-in for installutil, the host program that runs an assembly's installer classes
// ([RunInstaller(true)]). Mono's installutil.exe refuses /name=value parameters and gives the
// installers no InstallContext, so what an installer reads from Context.Parameters never reaches it.
//   InstallUtil.exe [/name=value ...] assembly.dll       install, then commit (rollback on failure)
//   InstallUtil.exe /u [/name=value ...] assembly.dll    uninstall
// Like Mono's installutil, it raises the installers' events through their On... methods, because
// Mono's Installer.Install, Commit and Uninstall do not raise them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtil
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                Run(args);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }

        public static void Run(string[] args)
        {
            InstallContext context = new InstallContext();
            bool uninstall = false;
            string assemblyPath = null;
            foreach (string arg in args)
            {
                if (arg == "/u" || arg == "/uninstall")
                    uninstall = true;
                else if (arg.StartsWith("/") && arg.Contains("="))
                    context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
                else
                    assemblyPath = arg;
            }

            foreach (Type type in Assembly.LoadFrom(assemblyPath).GetTypes())
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (!typeof(Installer).IsAssignableFrom(type) || run == null || !run.RunInstaller)
                    continue;

                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                IDictionary state = new Hashtable();
                if (uninstall)
                {
                    Raise(installer, "OnBeforeUninstall", state);
                    installer.Uninstall(state);
                    Raise(installer, "OnAfterUninstall", state);
                    continue;
                }
                try
                {
                    Raise(installer, "OnBeforeInstall", state);
                    installer.Install(state);
                    Raise(installer, "OnAfterInstall", state);
                }
                catch
                {
                    Raise(installer, "OnBeforeRollback", state);
                    installer.Rollback(state);
                    Raise(installer, "OnAfterRollback", state);
                    throw;
                }
                Raise(installer, "OnCommitting", state);
                installer.Commit(state);
                Raise(installer, "OnCommitted", state);
            }
        }

        private static void Raise(Installer installer, string method, IDictionary state)
        {
            try
            {
                typeof(Installer).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(installer, new object[] { state });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
