/*
 * Internal class whose static constructor, instance constructor and Initialize method all have
 * empty bodies; each is marked NoInlining, so calls to them stay real calls and the JIT does not
 * inline them.
 */
namespace RuntimeSupport
{
	internal class RuntimeGuard
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RuntimeGuard()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static RuntimeGuard()
		{
		}

		private static bool initialized;
	}
}
