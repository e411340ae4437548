using Privevex.Noah.Common;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// This subclass adds no state; it only passes its constructor arguments through to the Common
    /// base.
    /// </summary>
    public class DataType : Privevex.Noah.Common.DataType
    {
        public DataType() { }

        public DataType(short code, short format)
                : base(code, format)
        { }

        public DataType(short code, short format, short formatExt)
                : base(code, format, formatExt)
        { }

    }
}
