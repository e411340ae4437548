/*
 * Builds the business-API list of data types from what the Noah client gives, either data
 * descriptions or client data types. Each entry is wrapped as a DataType whose Parent is this
 * list. Item casts each element back to the business-API type.
 */
using System;
using Privevex.Noah.Common;
using System.Collections.Generic;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class DataTypes : Privevex.Noah.Common.DataTypes
    {
        int m_InstanceID;

        public DataTypes()
        { }

        internal DataTypes(int InstanceID, List<IDataDescr> list)
        {
            m_InstanceID = InstanceID;
            // Each description's code, format and extension make one DataType, added in list order
            // and pointing back to this list.
            foreach (IDataDescr descr in list)
                Add(new DataType(descr.Code, descr.Format, descr.FormatExt) { Parent = this });
        }

        internal DataTypes(int InstanceID, List<IDataType> list)
        {
            m_InstanceID = InstanceID;
            // A null list gives an empty collection, and entries that are not the client's
            // concrete DataType class are skipped.
            if (list != null)
                foreach (IDataType dataType in list)
                    if (dataType is Privevex.Noah.ClientIF.DataType)
                    {
                        Privevex.Noah.ClientIF.DataType value = (Privevex.Noah.ClientIF.DataType)dataType;
                        Add(new DataType(value.Code, value.Format, value.FormatExt) { Parent = this });
                    }
        }

        /// <summary>
        /// Zero-based.
        /// </summary>
        public DataType Item(int Index)
        {
            return (DataType)this[Index];
        }

        public DataTypes Copy()
        {
            return default(Privevex.Noah.BusinessAPI.DataTypes);
        }

    }
}
