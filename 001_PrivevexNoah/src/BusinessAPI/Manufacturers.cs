using System;
using Privevex.Noah.Common;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class Manufacturers : Privevex.Noah.Common.Manufacturers
    {
        /// <summary>
        /// This is the client instance the maker list was loaded for.
        /// </summary>
        int m_InstanceID;

        internal Manufacturers(int InstanceID, IList<IManufacture> list)
        {
        }

        public Manufacturers()
        {
        }

        /// <summary>
        /// Overridden so the count comes from this subclass rather than the Common base.
        /// </summary>
        public override int Count
        {
            get
            {
                return default(int);
            }
        }

        /// <summary>
        /// Returns the business-layer Manufacturer, so callers need no cast.
        /// </summary>
        public Manufacturer Item(int Index)
        {
            return default(Privevex.Noah.BusinessAPI.Manufacturer);
        }
    }
}
