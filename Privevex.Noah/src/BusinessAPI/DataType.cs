/*
 * Business-API data type: a subclass of the common data type whose constructors pass a code,
 * format and format extension, or an instance ID and a client action, to the base. None is an
 * empty instance used as a filter value.
 */
using Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    public class DataType : Privevex.Noah.Common.DataType
    {
        public DataType() { }

        /// <summary>
        /// No data type, as a filter value.
        /// </summary>
        public static readonly DataType None = new DataType();

        public DataType(short code, short format)
                : base(code, format)
        { }

        internal DataType(int InstanceID, Privevex.Noah.ClientIF.IAction action)
                : base(InstanceID, action)
        { }

        public DataType(short code, short format, short formatExt)
                : base(code, format, formatExt)
        { }

    }
}
