/*
 * Business-API manufacturer: a subclass of the common Manufacturer whose constructors pass the
 * code, name and parent to the base. It adds a typed Parent that points to the Manufacturers list
 * holding it.
 */
using Privevex.Noah.Common;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    public class Manufacturer : Privevex.Noah.Common.Manufacturer
    {
        public Manufacturers Parent { get; internal set; }

        public Manufacturer()
                : base()
        { }

        public Manufacturer(short Code, string Name, object Parent)
                : base(Code, Name, Parent)
        { }

        public Manufacturer(short Code)
                : base(Code)
        { }

        internal Manufacturer(int InstanceID, string Name, short Code)
                : base(Code, Name, null)
        { }
    }
}
