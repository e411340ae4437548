using System;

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
		public void HandleTheFilterUpdate(object obj, ModuleFilterEventArg e)
        {
            Console.WriteLine("Display Module combo please! New filter is \r\n" + e.ModuleFilter.ToString());
        }
    }
}
