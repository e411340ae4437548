namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The Noah client calls of the modules: launching a module and asking it to close.
    /// </summary>
    internal partial class communication
    {
        internal int LaunchModule(int moduleID, string arguments)
        {
            return _noahClient.LaunchModule(moduleID, arguments);
        }

        internal void CloseModule(int moduleID, int runningModuleID)
        {
            _noahClient.CloseModule(moduleID, runningModuleID);
        }
    }
}
