/*
 * Tests the BusinessAPI's module list, module filter and running modules against the
 * NoahClientService that the NoahClientTests base starts for each test. The constructor registers
 * one manufacturer and two module categories. Each test then registers modules with the service,
 * connects a BusinessAPI and reads its collections. Events reach the base's CallBack
 * asynchronously, so WaitForEvent polls the recorded list instead of reading it once. Modules
 * built by NewModule point at an executable in the output folder that is launched as a real
 * process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;
using Xunit;
using Action = Privevex.Noah.BusinessAPI.Action;
using ActionType = Privevex.Noah.BusinessAPI.ActionType;
using DataType = Privevex.Noah.BusinessAPI.DataType;
using ModuleFilter = Privevex.Noah.BusinessAPI.ModuleFilter;
using NOAHEventType = Privevex.Noah.BusinessAPI.BusinessAPI.NOAHEventType;

namespace NoahSync4.Tests
{
    /// <summary>
    /// The business API's modules against the Noah client stand-in, behind the licence check.
    /// </summary>
    public class ModulesTests : NoahClientTests
    {
        private const short Manufacturer = 7;
        private const short Fitting = 3;
        private const short Measurement = 4;
        /// <summary>
        /// Every module made by NewModule names this program, which LaunchWithAction starts.
        /// </summary>
        private static readonly string ModuleProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInModule.exe");

        public ModulesTests()
        {
            _noahClient.AddManufacturer(new ManufactureData { Code = Manufacturer, Name = "Maker" });
            _noahClient.AddModuleCategory(new ModuleCategoryData { Code = Fitting, Name = "Fitting" });
            _noahClient.AddModuleCategory(new ModuleCategoryData { Code = Measurement, Name = "Measurement" });
        }

        /// <summary>
        /// canShowCode becomes the only data type code the module can show, and the CanShow filter
        /// matches on it. Every module gets the same one-entry access list and manufacturer 7.
        /// </summary>
        private static ModuleData NewModule(int id, string name, short category, short canShowCode)
        {
            return new ModuleData
            {
                moduleID = id, moduleName = name, moduleCategory = category, manufacturerID = Manufacturer,
                filename = ModuleProgram, moduleAccessList = new[] { 1 },
                moduleCanShow = new IDataDescr[] { new DataDescr { Code = canShowCode } }
            };
        }

        /// <summary>
        /// This polls 200 times at 50 ms, about ten seconds, before timing out. It locks Events as
        /// CallBack does when adding, and returns the first recorded event of the type, not
        /// necessarily the newest.
        /// </summary>
        private IBusinessAPIEventArg WaitForEvent(NOAHEventType eventType)
        {
            for (int i = 0; i < 200; i++)
            {
                lock (_callBack.Events)
                {
                    IBusinessAPIEventArg e = _callBack.Events.FirstOrDefault(a => a.EventType == eventType);
                    if (e != null)
                        return e;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("No " + eventType + " event");
        }

        [Fact]
        public void ModuleListHoldsWhatTheNoahClientRegisters()
        {
            _noahClient.RegisterModule(NewModule(11, "Fitter", Fitting, 10));
            // Module 12 names manufacturer 99, which was never added, and has no category.
            // Assert.Single below expects only module 11 in the list.
            _noahClient.RegisterModule(new ModuleData { moduleID = 12, moduleName = "Unknown maker", manufacturerID = 99, filename = ModuleProgram });
            _noahClient.AddModuleAlias(new ModuleAliasData { ModuleID = 11, CanReplaceModuleID = 5 });

            using (BusinessAPI api = Connect())
            {
                // Only module 11 may appear in api.Modules.
                Module module = Assert.Single(api.Modules);
                Assert.Equal("Fitter", module.Name);
                Assert.Equal(ModuleProgram, module.Path);
                Assert.Equal("Fitting", module.Category.Name);
                Assert.Equal("Maker", module.Manufacturer.Name);
                Assert.Equal(Manufacturer, module.Manufacturer.Code);
                Assert.Equal("Maker", api.Manufactures.Item(Manufacturer).Name);
                // Categories come back in the order the constructor added them.
                Assert.Equal(new[] { "Fitting", "Measurement" }, api.ModuleCategories.Select(c => c.Name));
                // This reads back the alias registered above, which lets module 11 stand for
                // module 5.
                Assert.Equal(5, api.ModuleAliases.Item(0).CanReplaceModuleID);
                Assert.Empty(api.RunningModules);
            }
        }

        [Fact]
        public void FilterByCategoryAndDataTypeKeepsOnlyTheMatchingModules()
        {
            _noahClient.RegisterModule(NewModule(21, "Fitting of 10", Fitting, 10));
            _noahClient.RegisterModule(NewModule(22, "Fitting of 20", Fitting, 20));
            _noahClient.RegisterModule(NewModule(23, "Measurement of 10", Measurement, 10));

            using (BusinessAPI api = Connect())
            {
                Assert.Equal(3, api.Modules.Count);
                ModuleFilter filter = new ModuleFilter(api.Modules);
                filter.Category = api.ModuleCategories.Single(c => c.Code == Fitting);
                // Module 21 passes because code 10 matches its canShowCode. Module 22 shows code
                // 20, and module 23 is in the Measurement category, so the result is [21].
                filter.CanShow = new DataType(10, 1);
                // The filter takes effect only on OnFilterUpdate, which attaches it to api.Modules
                // and raises ModuleFilterChanged.
                filter.OnFilterUpdate();

                Assert.Equal(new[] { 21 }, api.Modules.Select(m => m.ModuleID));
                Assert.Same(filter, api.Modules.ModuleFilter);
                WaitForEvent(NOAHEventType.ModuleFilterChanged);

                // A module of the protocol only: none of them is a no-UI module.
                filter = new ModuleFilter(api.Modules);
                // Reset is called before setting only the protocol, so no category or data type
                // condition applies to this filter.
                filter.Reset();
                filter.Protocol = new Privevex.Noah.Common.Protocol(Privevex.Noah.Common.Protocol.NO_UI);
                filter.OnFilterUpdate();
                Assert.Empty(api.Modules);
            }
        }

        [Fact]
        public void LaunchedModuleRunsAsItsProcessUntilClosed()
        {
            _noahClient.RegisterModule(NewModule(31, "Fitter", Fitting, 10));
            using (BusinessAPI api = Connect())
            {
                Module module = api.Modules.Item(0);
                // The action passed is of type NOAH with ID 77. The test checks only that the
                // module connects, not what it does with the action.
                module.LaunchWithAction(new Action { ActionType = ActionType.NOAH, ID = 77 });

                IBusinessAPIEventArg connected = WaitForEvent(NOAHEventType.ModuleConnected);
                Assert.Equal(31, connected.ModuleId);
                // The running-module handle equals the launched program's process ID, so
                // GetProcessById finds it and HasExited shows it is still alive.
                int handle = connected.RunningModuleHandle;
                Process process = Process.GetProcessById(handle);
                Assert.False(process.HasExited);
                Assert.Equal(handle, Assert.Single(api.RunningModules).RunningModuleID);
                Assert.Equal(handle, Assert.Single(module.RunningModules).RunningModuleID);
                Assert.Equal(1, module.RunningInstances);

                // CloseModule takes the module ID and the handle. Both the CloseModule and
                // ModuleDisconnected events must then carry that handle, and the API and module
                // lists and counts must drop to zero.
                module.CloseModule(31, handle);

                Assert.Equal(handle, WaitForEvent(NOAHEventType.CloseModule).RunningModuleHandle);
                Assert.Equal(handle, WaitForEvent(NOAHEventType.ModuleDisconnected).RunningModuleHandle);
                Assert.Empty(api.RunningModules);
                Assert.Empty(module.RunningModules);
                Assert.Equal(0, module.RunningInstances);
            }
        }

        [Fact]
        public void AddedAndRemovedModulesReachTheCallerAsTheirEvents()
        {
            using (BusinessAPI api = Connect())
            {
                Assert.Empty(api.Modules);

                // Registering after Connect checks that an already connected API learns of new
                // modules. The list is read only after the ModuleAdded event has arrived.
                _noahClient.RegisterModule(NewModule(41, "New", Fitting, 10));
                Assert.Equal(41, WaitForEvent(NOAHEventType.ModuleAdded).ModuleId);
                Assert.Equal(41, Assert.Single(api.Modules).ModuleID);

                // Unregistering removes module 41 from the open API's list once ModuleRemoved has
                // been raised.
                _noahClient.UnregisterModule(41);
                Assert.Equal(41, WaitForEvent(NOAHEventType.ModuleRemoved).ModuleId);
                Assert.Empty(api.Modules);
            }
        }
    }
}
