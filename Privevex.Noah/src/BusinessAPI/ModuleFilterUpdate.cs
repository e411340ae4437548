using System;
using NS_BusinessAPI = Privevex.Noah.BusinessAPI;

namespace Privevex.Noah.BusinessAPI
{
	/// <summary>
	/// This class provides the method to handle the update event raised by 
	/// ModuleFilter class
	/// </summary>
    internal class ModuleFilterUpdate
    {
		/// <summary>
		/// Writes the new filter to the console only.
		/// </summary>
		public void HandleTheFilterUpdate(object obj, NS_BusinessAPI.ModuleFilterEventArg e)
        {
            Console.WriteLine("Display Module combo please! New filter is \r\n" + e.ModuleFilter.ToString());
        }
    }
}
