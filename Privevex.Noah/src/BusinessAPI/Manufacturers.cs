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

        /// <summary>
        /// Each manufacturer is placed at the position of its code, the positions between left
        /// empty, so Item takes a manufacturer code.
        /// </summary>
        internal Manufacturers(int InstanceID, IList<IManufacture> list)
        {
            m_InstanceID = InstanceID;
            foreach (IManufacture manufacture in list)
            {
                while (base.Count <= manufacture.Code)
                    Add(null);
                Manufacturer manufacturer = new Manufacturer(manufacture.Code, manufacture.Name, this);
                manufacturer.Parent = this;
                base[manufacture.Code] = manufacturer;
            }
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
                return base.Count;
            }
        }

        /// <summary>
        /// Returns the business-layer Manufacturer, so callers need no cast; null for a position
        /// that holds none.
        /// </summary>
        public Manufacturer Item(int Index)
        {
            return Index >= 0 && Index < Count ? (Manufacturer)base[Index] : null;
        }
    }
}
