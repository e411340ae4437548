/*
 * Handler contract that takes an INCEventArgs request and returns a bool result.
 */
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
	public interface IChain
	{
		bool HandleRequest(INCEventArgs args);
	}
}
