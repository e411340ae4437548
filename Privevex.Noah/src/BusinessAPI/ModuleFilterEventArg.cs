using System;
using Privevex.Noah.BusinessAPI;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>Class that implements EventHandler for ModuleFilter
	/// </summary>
	/// <remarks>
	/// This class is visible only internally
	/// </remarks>
	internal class ModuleFilterEventArg : EventArgs
    {
		private ModuleFilter m_ModuleFilter;
		
		#region module filter event arguments methods
		/// <summary>
		/// Carries the filter that changed to handlers of a filter update.
		/// </summary>
		internal ModuleFilterEventArg()
			: this(null)
		{
		}

		internal ModuleFilterEventArg(ModuleFilter moduleFilter)
        {
            m_ModuleFilter = moduleFilter;
        }
        #endregion
	
		#region public properties

		internal ModuleFilter ModuleFilter
        {
			get { return m_ModuleFilter; }
		}
		#endregion
    }
}
