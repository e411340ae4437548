// Stand-in for the Noah client service, its module part: the modules registered with it (each a program
// path), their categories, manufacturers and aliases, and the running modules. Launching a module starts
// its program; the module runs until its standard input is closed (its close request) or it ends, and
// the running-module list follows the process. ModuleAdded/ModuleRemoved/ModuleUpdated and
// ModuleConnected/ModuleDisconnected go to every connected module.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Privevex.Noah.ClientIF;

namespace NoahClient
{
    public partial class NoahClientService
    {
        internal readonly List<IModule> Modules = new List<IModule>();
        // The running modules by id (the process id), with their processes.
        internal readonly Dictionary<int, RunningModuleDescr> RunningModules = new Dictionary<int, RunningModuleDescr>();
        private readonly Dictionary<int, Process> _processes = new Dictionary<int, Process>();

        /// <summary>
        /// Registers a module, or replaces the one with its id.
        /// </summary>
        public void RegisterModule(IModule module)
        {
            bool updated;
            lock (this)
            {
                updated = Modules.RemoveAll(m => m.moduleID == module.moduleID) > 0;
                Modules.Add(module);
            }
            RaiseEvent(new NCModuleEventArgs(updated ? NCEventType.ModuleUpdated : NCEventType.ModuleAdded, module.moduleID, 0));
        }

        public void UnregisterModule(int moduleID)
        {
            lock (this)
            {
                if (Modules.RemoveAll(m => m.moduleID == moduleID) == 0)
                {
                    return;
                }
            }
            RaiseEvent(new NCModuleEventArgs(NCEventType.ModuleRemoved, moduleID, 0));
        }

        public void AddManufacturer(IManufacture manufacturer)
        {
            lock (this) Manufacturers.Add(manufacturer);
        }

        public void AddModuleCategory(IModuleCategory category)
        {
            lock (this) ModuleCategories.Add(category);
        }

        public void AddModuleAlias(IModuleAlias alias)
        {
            lock (this) ModuleAliases.Add(alias);
        }

        internal int LaunchModule(int moduleID, string arguments)
        {
            IModule module;
            lock (this)
            {
                module = Modules.Find(m => m.moduleID == moduleID);
            }
            if (module == null)
            {
                throw new ArgumentException("No module " + moduleID + " is registered.");
            }
            ProcessStartInfo startInfo = new ProcessStartInfo(module.filename, arguments ?? string.Empty);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardInput = true;
            Process process = new Process();
            process.StartInfo = startInfo;
            process.EnableRaisingEvents = true;
            process.Exited += delegate { ModuleExited(process); };
            RunningModuleDescr running;
            lock (this)
            {
                process.Start();
                running = new RunningModuleDescr { ModuleID = moduleID, RunningModuleID = process.Id };
                RunningModules[running.RunningModuleID] = running;
                _processes[running.RunningModuleID] = process;
            }
            Console.WriteLine("Module {0} started: running module {1}", moduleID, running.RunningModuleID);
            RaiseEvent(new NCModuleEventArgs(NCEventType.ModuleConnected, moduleID, running.RunningModuleID));
            return running.RunningModuleID;
        }

        internal void CloseModule(int moduleID, int runningModuleID)
        {
            Process process;
            lock (this)
            {
                RunningModuleDescr running;
                if (!RunningModules.TryGetValue(runningModuleID, out running) || running.ModuleID != moduleID)
                {
                    return;
                }
                process = _processes[runningModuleID];
            }
            process.StandardInput.Close();
        }

        private void ModuleExited(Process process)
        {
            RunningModuleDescr running = null;
            lock (this)
            {
                foreach (KeyValuePair<int, Process> item in _processes)
                {
                    if (item.Value == process)
                    {
                        running = RunningModules[item.Key];
                    }
                }
                if (running == null)
                {
                    return;
                }
                RunningModules.Remove(running.RunningModuleID);
                _processes.Remove(running.RunningModuleID);
            }
            Console.WriteLine("Module {0} ended: running module {1}", running.ModuleID, running.RunningModuleID);
            RaiseEvent(new NCModuleEventArgs(NCEventType.ModuleDisconnected, running.ModuleID, running.RunningModuleID));
        }
    }

    partial class Connection
    {
        public IList<IModule> GetModules()
        {
            lock (_service) return new List<IModule>(_service.Modules);
        }

        public IList<IRunningModuleDescr> GetRunningModules()
        {
            lock (_service) return new List<IRunningModuleDescr>(_service.RunningModules.Values);
        }

        public int LaunchModule(int ModuleID, string Arguments)
        {
            return _service.LaunchModule(ModuleID, Arguments);
        }

        public void CloseModule(int ModuleID, int RunningModuleID)
        {
            _service.CloseModule(ModuleID, RunningModuleID);
        }
    }
}
