using System;
using System.Linq;

using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Represents the FastView object and its data.
    /// </summary>
    public class FastView : Privevex.Noah.Common.FastView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FastView"/> class and clears all properties.
        /// </summary>
        public FastView()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FastView"/> class and populates properties by copying from another <see cref="FastView"/> object.
        /// </summary>
        internal FastView(FastView clone)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FastView"/> class and populates all of its properties.
        /// </summary>
        internal FastView(DateTime createDate, DateTime lastModifiedDate, int version, FastViewDataFormat format, byte[] data)
        {
        }

        /// <summary>
        /// Convert from internal ClientIF <see cref="IFastView"/> to <see cref="FastView"/>
        /// </summary>
        internal static FastView Convert(int InstanceID, IFastView iFastView)
        {
            // Always returns null, so callers must handle a null result for any InstanceID and
            // interface.
            return null;
        }
    }
}
