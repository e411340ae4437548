using System;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// Receives a module's close request.
	/// </summary>
	internal delegate void ModuleClosureCallbackDelegate(object source, ModuleClosureArg e);

	/// <summary>
	/// The close callback handed with a close request to the Noah client.
	/// </summary>
	internal delegate void ModuleCallClose(object source, ModuleClosureArg e);

	/// <summary>
	/// Collects the handlers that are called when a module answers a close request.
	/// </summary>
	internal class ModuleClosureCallWaiter
	{
		internal ModuleClosureCallbackDelegate CloseModule;
	}

	/// <summary>
	/// A close request to the running modules, with its parameters and the modules' answer.
	/// </summary>
	[System.Serializable]
	internal class ModuleCloseArgServer
	{
		internal string[] ParameterString { get; set; }
		internal object ModuleResponse { get; set; }
	}

	/// <summary>
	/// The Event argument for Module close. This is internal to library(not visible to end user). 
	/// Uses ModuleClosure delegate/Event
	/// </summary>
	internal class ModuleClosureArg : EventArgs
	{
		private int m_ModuleID;
		private int m_runningModuleHandle;

		#region module close arg methods
		/// <summary>
		/// Carries the module ID and the handle of the running instance that should close.
		/// </summary>
		public ModuleClosureArg(Int32 moduleID, Int32 runningModuleHandle)
			: base()
		{
			m_ModuleID = moduleID;
			m_runningModuleHandle = runningModuleHandle;
		}
		#endregion

		#region public properties

		public Int32 ModuleID
        {
			get { return m_ModuleID; }
			set { m_ModuleID = value; }
		}

		public Int32 RunningModuleID
        {
			get { return m_runningModuleHandle; }
			set { m_runningModuleHandle = value; }
		}
		#endregion
	}
}
