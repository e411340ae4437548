using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Common;
using Privevex.Noah.Common.NoahIF;
using System.Collections;
using Privevex.Noah.ClientIF;
using System.Security.Cryptography;
using Privevex.Noah.Common.Data;
using Privevex.Noah.Common.Utility;
using Privevex.Noah.Managers;
using System.Diagnostics.CodeAnalysis;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Encapsulates Module as a collection
	/// </summary>
	public class Modules : Privevex.Noah.Common.Modules
	{
		#region delegates

		/// <summary>
		/// Delegate to notify that a running module should close
		/// </summary>
		internal delegate void ModuleClose(object source, ModuleClosureArg e);

		/// <summary>
		/// Delegate to notify ModuleCloseEvent
		/// </summary>
		internal delegate void ModuleClosureHandle(object source, ModuleClosureArg e);

		/// <summary>
		/// Delegate to notify ModuleFilter Update
		/// </summary>
		internal delegate void ModuleFilterUpdateHandler(object source, ModuleFilterEventArg e);

		/// <summary>
		/// Delegate to notify when Module is removed.
		/// </summary>
		internal delegate void ModuleRemovedHandler(object source, ModuleRemovedEventArg e);

		#endregion

		#region member variables

		// Instance scope of object
		private int m_InstanceID;

		#endregion

		internal object Parent;

		// The running modules that this collection was told of.
		internal List<RunningModule> m_RunningModules = new List<RunningModule>();

		/// <summary>
		/// The number of modules in the collection.
		/// </summary>
		public int Length
		{
			get { return Count; }
		}

		/// <summary>
		/// Rebuilds the list from scratch. In proxy mode the remote service is queried by access
		/// protocol; otherwise the local service is queried using the current filter.
		/// </summary>
		private void OnSetFilter()
		{
			base.Clear();
			LocalBusiness myLocalBusiness = new LocalBusiness(this.m_InstanceID);

			//When isProxy is true it uses CORBA to get the data
			if (Managers.NoahManager.IsProxyManager)
			{
				myLocalBusiness = Managers.NoahManager.ConnToInstance;

				int[] actProtocol;

				// System management lists only full-UI and info-only modules; the other
				// administration path also includes modules that have no UI.
				if (NoahApplication.Instance.SystemManagement)
                    actProtocol = new int[]{(int)NoahProtocol.FULL_UI, (int)NoahProtocol.INFO_ONLY};
                else
                    actProtocol = new int[] { (int)NoahProtocol.FULL_UI, (int)NoahProtocol.INFO_ONLY, (int)NoahProtocol.NO_UI };

				IManufacModulIds[] manufacModList = myLocalBusiness.MessagingProxy.getModulesByAccess(actProtocol);
				ModuleCategories moduleCategoriesList;
				Manufacturers manufacList;
				IModule[] modules;
				IRunningModuleDescr[] runningModules;

				// When no module IDs come back the collection stays empty.
				if (manufacModList != null && manufacModList.Length > 0)
				{
					//Retrieve a list of manufacturers, and my list of module categories
					manufacList = myLocalBusiness.MessagingProxy.getManufacturers();
					moduleCategoriesList = new ModuleCategories(m_InstanceID, myLocalBusiness.ReferenceDataProxy.getModuleCategories());

					//Retrieve information about all the modules
					modules = myLocalBusiness.MessagingProxy.getModules(manufacModList);

					//Retrieve all the running modules for this workstation
					runningModules = myLocalBusiness.MessagingProxy.listRunningModulesOnWS();

					//Sort the manufactList as it contains a number of null objects, which are added to the manufacturers collection
					//To remain consistent with the code where the Manufacturers were added to the collection by codes from 0 - 128, we 
					//now do that again, the real manufacturers with their own code and placed in the list according to this code
					Manufacturer[] sortManufacList = new Manufacturer[1000];

					//Iterate through all the manufacturers
					for (int i = 0; i < manufacList.Count; i++)
					{
						//Check if the manufacturer code is not higher than 128, if so add the manufacturer to the list
						if (manufacList.Item(i).Code <= 128)
							sortManufacList[manufacList.Item(i).Code] = manufacList.Item(i);
					}

					//Create a new manfactuers collection, which will hold all the manufactuers 0 - 128, the 
					//ones not set in the sortManufacList will be empty, conform the earlier code
					Manufacturers compatModuleManufacturers = new Manufacturers();

					//Iterate through all the manufactures and add them to the newly created collection
					foreach (Manufacturer item in sortManufacList)
						compatModuleManufacturers.Add(item);

					//Set the manufacturer collection already retrieved
					manufacList = compatModuleManufacturers;

					//Create the modules collection from all the collections above
					Modules modulesCollection = new Modules(m_InstanceID, modules, moduleCategoriesList, runningModules, manufacList, this);

					//Iterate through the modules collection
					for (int i = 0; i < modulesCollection.Count; i++)
					{
						//Get a module from the collection
						Module module = modulesCollection.Item(i);

						//Check whether the module has the correct status to be added to the list;
						//The two status we are allowed to add are full ui and info only. Because we are
						//checking which kind of administrator is opening the manager, if it is using the
						//advanced administrator interface we are including the module no_ui protocol, as it
						//was requested above; the easy system management lists full ui and info only.
						if (!(module.CompatibleWithActiveProtocols(new Protocol(Protocol.FULL_UI)) || module.CompatibleWithActiveProtocols(new Protocol(Protocol.INFO_ONLY)) || !NoahApplication.Instance.SystemManagement && module.CompatibleWithActiveProtocols(new Protocol(Protocol.NO_UI))))
							continue;
						// Also skips modules with no manufacturer, manufacturer 128 with codes 36
						// or 1, and modules outside the allow group or inside the deny group. A
						// lookup failure only drops that module.
						try
						{
							//Contionue to add the module if the manufacturer code and module code is not 128(e.g Startup or Patbrowse)
							//Since we do not want to add them to the collection, as they should not be visible
							if (!(module.Manufacturer == null || modulesCollection.Item(i).Manufacturer.Code == 128 && (modulesCollection.Item(i).Code == 36 || modulesCollection.Item(i).Code == 1) || NoahApplication.Instance.DenyModuleGroup?.Length > 0 && Managers.NoahManager.ModulesInGroup(modulesCollection.Item(i).Code, NoahApplication.Instance.DenyModuleGroup) || !Managers.NoahManager.ModulesInGroup(modulesCollection.Item(i).Code, NoahApplication.Instance.AllowModuleGroup)))
								base.Add(module);
						}
						catch(Exception)
						{}
					}
				}
			}
			else
			{
				// With no filter set, local mode leaves the list empty.
				if (Filter != null)
				{
					//Create the collection from my local business
					Modules list = myLocalBusiness.MessagingServiceInstance.GetModules(Filter.CanShow, Filter.CanMake, Filter.Category.Code, null, Protocol.ALL_MODULES);
					
					foreach(Module modobject in list)
					{
						// Modules without a resolved executable path are left out.
						if(modobject.Path.Length > 0)
						{
							this.Add(modobject);
						}
					}
				}
			}
		}

		// The modules of this collection.
		private ArrayList List
		{
			get { return _innerArray ?? (_innerArray = new ArrayList()); }
		}

		/// <summary>
		/// The module version the collection's lookups by id match; empty matches any version.
		/// </summary>
		internal string ModuleVersion { get; set; } = string.Empty;

		[System.Runtime.CompilerServices.IndexerName("ModuleOf")]
		internal Module this[int moduleID, string moduleVersion]
		{
			get
			{
				foreach (Module module in List)
					if (module.ModuleID == moduleID && (string.IsNullOrEmpty(moduleVersion) || module.ModuleVersion == moduleVersion))
						return module;
				return null;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("ModuleOf")]
		internal Module this[string moduleName, string moduleVersion, string moduleVersionMinor]
		{
			get
			{
				foreach (Module module in List)
					if (module.ModuleName == moduleName && module.ModuleVersion == moduleVersion && module.ModuleVersionMinor == moduleVersionMinor)
						return module;
				return null;
			}
		}

		/// <summary>
		/// A module of this collection with the id, name and version of module.
		/// </summary>
		internal Module NewModule(Module module)
		{
			Module newModule = new Module();
			newModule.ModuleID = module.ModuleID;
			newModule.Name = module.Name;
			newModule.ModuleVersionNo = module.ModuleVersionNo;
			newModule.Parent = this;
			return newModule;
		}

		internal void Add(Module module, bool setParent)
		{
			if (setParent)
				module.Parent = this;
			List.Add(module);
		}

		/// <summary>
		/// Saves the module that last updated action on the Noah client.
		/// </summary>
		internal void Save(Action action, communication root)
		{
			root.SetNoahObject(action.LastUpdateModule, action);
		}

		/// <summary>
		/// A copy of this collection.
		/// </summary>
		internal Modules getModules()
		{
			Modules modules = new Modules(m_InstanceID, false);
			modules.List.AddRange(List);
			modules.NewModuleList = NewModuleList;
			return modules;
		}

		/// <summary>
		/// The modules of the filter's category (all with no filter or category) that can show and
		/// make its data types and have its protocol (where the filter sets them), from the known
		/// manufacturers when manufacturers are given. The result has the filter, and a new filter
		/// set on it raises NewModuleList as this collection does.
		/// </summary>
		internal Modules FilterModules(ModuleFilter filter, Manufacturers manufacturers, BusinessAPI api)
		{
			Modules modules = new Modules(m_InstanceID, false);
			foreach (Module module in List)
			{
				if (filter != null && filter.Category != null && filter.Category != ModuleCategory.AllCategories
					&& (module.Category == null || module.Category.Code != filter.Category.Code))
					continue;
				if (filter != null && filter.CanShow != null && filter.CanShow != DataType.None && !DataType.IsValidDataType(module.CanShow, filter.CanShow))
					continue;
				if (filter != null && filter.CanMake != null && filter.CanMake != DataType.None && !DataType.IsValidDataType(module.CanMake, filter.CanMake))
					continue;
				if (filter != null && filter.Protocol != null && filter.Protocol.Number != Protocol.ALL_MODULES && !module.CompatibleWithActiveProtocols(filter.Protocol))
					continue;
				if (manufacturers != null && (module.Manufacturer == null || manufacturers.Item(module.Manufacturer.Code) == null))
					continue;
				modules.Add(module, false);
			}
			modules.Filter = filter;
			modules.NewModuleList = NewModuleList;
			return modules;
		}

		internal Modules RestoreAddNotWorking(ModuleFilter filter)
		{
			return getModules();
		}

		#region constructor/destructor

		internal Modules(int InstanceID, IList<IManufacModulIds> list)
		{
			m_InstanceID = InstanceID;
		}

		/// <summary>
		/// With load, the modules the instance's messaging service lists, of any category.
		/// </summary>
		internal Modules(int InstanceID, bool load)
		{
			m_InstanceID = InstanceID;
			if (load)
				foreach (Module module in new LocalBusiness(InstanceID).MessagingServiceInstance.GetModules(null, null, 0, this, Protocol.ALL_MODULES))
					Add(module, true);
		}

		public Modules()
		{
		}

		/// <summary>
		/// Builds business modules from interface records. Modules whose manufacturer is not found
		/// in manfacturersList are dropped.
		/// </summary>
		internal Modules(int InstanceID, IList<IModule> list, ModuleCategories moduleCategoriesList, IList<IRunningModuleDescr> listRunningModules, Manufacturers manfacturersList, object parent)
		{
			m_InstanceID = InstanceID;

			for (int i = 0; i < list.Count; i++)
			{
				IModule module = list[i];
				Protocols protocols = new Protocols();

				for (int j = 0; j < module.moduleAccessList.Length; j++)
					protocols.Add((NoahProtocol) module.moduleAccessList[j]);

				ModuleCategory modCategory;

				// A category code missing from the global list is registered as a placeholder
				// named "NA", and the category list is reloaded to pick it up.
				if (Managers.NoahManager.ModuleCategories.IndexOf((int)module.moduleCategory) != -1)
					modCategory = (ModuleCategory) Managers.NoahManager.ModuleCategories.Item(Managers.NoahManager.ModuleCategories.IndexOf((int)module.moduleCategory));
				else
				{
					//Create a dummy listing for a category
					IModuleCategory myIModuleCategory = (IModuleCategory)InstanceCreation.CreateModuleCategory();
					myIModuleCategory.Cardinality = Cardinality.SINGEL;
					myIModuleCategory.Code = module.moduleCategory;
					myIModuleCategory.Name = "NA";
					myIModuleCategory.AddModuleCategory();

					//Create the dummy category using the information above and create a Module category using 
					//this category
					moduleCategoriesList.ExtendedModuleCategoryProxy.resetModuleCategories();
					ModuleCategories newModCateList = new ModuleCategories(m_InstanceID, moduleCategoriesList.ExtendedModuleCategoryProxy.getModuleCategories());
					modCategory = newModCateList.Item(newModCateList.IndexOf((int)module.moduleCategory));
				}

				string path = Managers.NoahManager.GetExeFileName(module.filename, ApplicationTypes.MODULE);

				// An unresolved executable turns into an empty path, which local filtering later
				// excludes.
				if (path == null)
					path = String.Empty;
				if (manfacturersList.Item(module.manufacturerID) != null)
				{
					Module newModule = new Module(InstanceID, new DataTypes(InstanceID, new List<IDataDescr>(module.moduleCanMake)), new DataTypes(InstanceID, new List<IDataDescr>(module.moduleCanShow)), modCategory, module.typeName, module.moduleCode, module.helpPath, module.imcServer, module.installedDate, module.logoDLLPath, manfacturersList.Item(module.manufacturerID), module.moduleID, module.manufacturerModuleID, module.moduleName, path, module.printHandler, module.typeName, protocols, module.show, null, (NoahVersionType) module.noahVersion, this, int.MaxValue, module.moduleVersion, null);
					newModule.m_Module = module;
					
					// The running count is the number of descriptors with this module's ID; a null
					// list leaves it at zero.
					if (listRunningModules != null)
					{
						foreach (IRunningModuleDescr item in listRunningModules)
						{
							if (item.ModuleID == newModule.ModuleID)
							{
								newModule.RunningInstances = newModule.RunningInstances + 1;
								newModule.AddModuleToListOfRunningModules(new RunningModule(item));
							}
						}
					}

					base.Add(newModule);
				}
			}
		}
		#endregion

		#region properties

		/// <summary>
		/// Valid indices are 0 to Count - 1; anything else throws IndexOutOfRangeException.
		/// </summary>
		public new Module Item(int Index)
		{
			if (Index >= 0 && Index < base.Count)
				return (Module)base._innerArray[Index];

			throw new IndexOutOfRangeException("Index: " + Index + ", Count: " + Count);
		}

		public ModuleFilter ModuleFilter	
		{
			get { return (ModuleFilter)Filter; }
			set {
				Filter = value;
			}
		}

		#endregion

		#region module properties

		/// <summary>
		/// Passes the collection's filter on to whoever rebuilds the module list from it.
		/// </summary>
		public override void setFilter()
		{
			ModuleFilterUpdateHandler handler = NewModuleList;
			if (handler != null)
				handler(this, new ModuleFilterEventArg(ModuleFilter));
		}

		#endregion


		/// <summary>
		/// Remove module from Modules (that is it says to PrintManager between others services remove this module if you want 
		/// to advise something to this module ....
		/// </summary>
		/// <param name="Index">Module index</param>
		/// 
		public void Remove(int Index)
		{
			// Closes the running instances of the module at Index; it does not take the module out
			// of this list.
			OnRemoveModule(_innerArray[Index] as Module);
		}


		/// <summary>
		/// Install a new instance of NOAH.
		/// </summary>
		public void InstallNoah2Module()
		{
			//Create the install directory
			string installDir = GetNoah4InstallDir();
			// CreateDirectory does nothing if the folder already exists. The installer is started
			// by a relative name, so it is found through the working directory or PATH.
			System.IO.Directory.CreateDirectory(installDir);

			//Launch the installer exe
			LaunchProcess("setupNoahIFNet.exe");
		}

		#region private methods
		private static bool IncludeModule(Module module)
		{
			return true;
		}


		/// <summary>
		/// This method removes module
		/// </summary>
		/// <param name="module">Module</param>
		private void OnRemoveModule(Module module)
		{
			// First raises a close request for every instance, then sends a second close to any
			// that are still alive.
			foreach(RunningModule runningModule in module.m_RunningModules)
			{
				//Tell the runningmodule to close
				runningModule.AddClosureInformation(runningModule);

				OnCloseModule(runningModule);
			}

			//Post the WM_CLOSE messages
			foreach(RunningModule runningModule in module.m_RunningModules)
			{
				if (runningModule.IsStillAlive == true)
				{
					// Invoke throws NullReferenceException when no handler is subscribed to
					// CloseModule.
					CloseModule.Invoke(this, new ModuleClosureArg(runningModule.ModuleID, runningModule.RunningModuleID));
				}
			}
		}

		/// <summary>
		/// This method launches the specified executable
		/// </summary>
		/// <param name="filename">Specified executable begin launched</param>
		private void LaunchProcess(string filename)
		{
			try
			{
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
				startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
				startInfo.FileName = filename;
				process.StartInfo = startInfo;
				process.Start();
				process.Dispose();
			}
			catch(Exception ex)
			{
				// A launch failure is shown to the user in a message box rather than thrown.
				Managers.NoahManager.ShowMessageBox(ex.Message, null, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Get the path where the client should be installed
		/// </summary>
		/// <returns>Installdirectory</returns>
		private static string GetNoah4InstallDir()
		{
			// The first command-line argument after the executable gives the install folder;
			// without it a fixed temp folder is used.
			string[] commandLineArgs = System.Environment.GetCommandLineArgs();

			if (commandLineArgs.GetLength(0) < 2)
				return "c:\\tmpNoahInstall";

			return commandLineArgs[1];
		}


		internal Modules GetCompatibleModules(Module module)
		{
			return new Modules(m_InstanceID, module.CompatibleModules, Managers.NoahManager.ModuleCategories, null, Managers.NoahManager.Manufacturers, this);
		}

		/// <summary>
		/// This is a callback function that's used to close a running module
		/// </summary>
		/// <param name="runningModule">Module which is to be closed</param>
		internal void OnCloseModule(RunningModule runningModule)
		{
			ModuleClosureArg moduleClosureArg = new ModuleClosureArg(runningModule.ModuleID, runningModule.RunningModuleID);
			// Raising the event with no subscriber throws NullReferenceException.
			CloseModule(this, moduleClosureArg);
		}

		internal void OnModuleClosure(RunningModule runningModule)
		{
			// Walks backwards so RemoveAt does not shift entries that have not been checked yet.
			for (int i = m_RunningModules.Count - 1; i >= 0; i--)
			{
				RunningModule internalRunningModule = m_RunningModules[i];
				if (internalRunningModule.RunningModuleID == runningModule.RunningModuleID)
					m_RunningModules.RemoveAt(i);
			}
		}


		/// <summary>
		/// For every module, refreshes the running count from the service and replaces the entry
		/// with the given handle; the entry is added to the module it runs.
		/// </summary>
		internal void SetRunningModule(RunningModule runningModule)
		{
			IListIterator iter = base.GetListIterator();
			iter.First();

			while (!iter.IsDone())
			{
				Module module = (Module)iter.GetCurrentObject();
				// Counts by enumerating, so the list only has to support iteration.
				IList<IRunningModuleDescr> listIRunningModuleDescr = NoahManager.instance.getSessionObject().LocalBusinessInstance.MessagingServiceInstance.GetRunningModulesByID(module.ModuleID);
				int currentRunningCount = 0;

				foreach (var item in listIRunningModuleDescr)
				{
					currentRunningCount++;
				}

				module.RunningInstances = currentRunningCount;

				RunningModule runningModuleFound = null;

				foreach (RunningModule item in module.m_RunningModules)
				{
					if (item.RunningModuleID == runningModule.RunningModuleID)
					{
						runningModuleFound = item;
						break;
					}
				}

				if (runningModuleFound != null)
					module.m_RunningModules.Remove(runningModuleFound);

				if (module.ModuleID == runningModule.ModuleID)
					module.m_RunningModules.Add(runningModule);

				iter.Next();
			}
		}

		/// <summary>
		/// Same refresh as SetRunningModule, but only removes the entry with the given handle from
		/// each module.
		/// </summary>
		internal void RemoveRunningModule(RunningModule runningModule)
		{
			IListIterator iter = base.GetListIterator();
			iter.First();

			while (!iter.IsDone())
			{
				Module module = (Module)iter.GetCurrentObject();
				IList<IRunningModuleDescr> listIRunningModuleDescr = NoahManager.instance.getSessionObject().LocalBusinessInstance.MessagingServiceInstance.GetRunningModulesByID(module.ModuleID);
				int currentRunningCount = 0;

				foreach (IRunningModuleDescr item in listIRunningModuleDescr)
				{
					currentRunningCount++;
				}

				module.RunningInstances = currentRunningCount;

				RunningModule runningModuleFound = null;

				foreach (RunningModule item in module.m_RunningModules)
				{
					if (item.RunningModuleID == runningModule.RunningModuleID)
					{
						runningModuleFound = item;
						break;
					}
				}

				if (runningModuleFound != null)
					module.m_RunningModules.Remove(runningModuleFound);

				iter.Next();
			}
		}

		#endregion

		#region events

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1"), SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		internal event ModuleClose CloseModule;

		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		internal event ModuleClosureHandle ModuleClosure;

		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		internal event ModuleFilterUpdateHandler NewModuleList;

		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		internal event ModuleRemovedHandler ModuleRemoved;
		#endregion
	}
}
