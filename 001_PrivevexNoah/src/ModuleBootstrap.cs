internal class ModuleBootstrap
{
	/// <summary>
	/// Runs once, before the first access to this class, so the call below happens before anything
	/// else in it is used.
	/// </summary>
	static ModuleBootstrap()
	{
		lCDAsW5mfE1qB1o2W5.nLvrU8AQJDKRRZAB7e.WE8852nD6h();
	}
}
