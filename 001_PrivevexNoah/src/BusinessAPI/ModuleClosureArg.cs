using System;

namespace Privevex.Noah.BusinessAPI
{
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
