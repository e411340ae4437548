using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Privevex.Noah.BusinessAPI;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Represents a Noah data type used by documents within a Noah Module.
    /// </summary>
    public class DataType :
        NoahInformationHolder,
        IComparable<DataType>
    {
        #region Private member variables

        /// <summary>
        /// Set only by the internal constructor; stays 0 for DataTypes built with the public
        /// constructors or by copying.
        /// </summary>
        int InstanceID;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        short m_code;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        short m_format;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        short m_formatExt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DataTypes m_parent;

        #endregion Private member variables

        #region Constructor(s)

        /// <summary>
        /// Create a new DataType object.
        /// </summary>
        public DataType() {}

        public DataType(short code, short format)
            : this(code, format, 0)
        {
        }

        public DataType(short code, short format, short formatExt)
        {
            m_code = code;
            m_format = format;
            m_formatExt = formatExt;
        }

        // Create a new DataType object from the data type stored in a client object's fields.
        internal DataType(Privevex.Noah.ClientIF.DataType dataType, Root root)
            : this(dataType.Code, dataType.Format, dataType.FormatExt)
        {
        }

        public static explicit operator Privevex.Noah.ClientIF.DataType(DataType dataType)
        {
            Privevex.Noah.ClientIF.DataType result = new Privevex.Noah.ClientIF.DataType();
            result.Code = dataType.Code;
            result.Format = dataType.Format;
            result.FormatExt = dataType.FormatExt;
            return result;
        }

        /// <summary>
        /// The format code of data kept as XML.
        /// </summary>
        internal const short XmlFormat = 500;

        /// <summary>
        /// The data type of the objects that record deleted actions.
        /// </summary>
        internal static readonly DataType NoahDeletedActionObject = new DataType(0, XmlFormat);

        /// <summary>
        /// True when the data is kept as XML.
        /// </summary>
        public bool IsXML
        {
            get { return m_format == XmlFormat; }
        }

        // Create a new DataType object from this instance data.
        internal DataType(int instanceID, Privevex.Noah.ClientIF.IAction noahAction)
        {
            // Code and format are the client action's; they stay 0 when it gives none.
            InstanceID = instanceID;
            if (noahAction != null && noahAction.DataType is Privevex.Noah.ClientIF.DataType)
            {
                Privevex.Noah.ClientIF.DataType dataType = (Privevex.Noah.ClientIF.DataType)noahAction.DataType;
                m_code = dataType.Code;
                m_format = dataType.Format;
                m_formatExt = dataType.FormatExt;
            }
        }

        // Create a new DataType object by copying an existing DataType
        // object.
        public DataType(DataType clone)
        {
            // Code, Format and FormatExt are value copies, but Parent is the same collection
            // reference, so the copy reports the same owner and still passes Equals against the
            // source.
            this.Code       = clone.Code;
            this.Format     = clone.Format;
            this.FormatExt  = clone.FormatExt;
            this.Parent     = clone.Parent;
        }

        /// <summary>
        /// Creates a duplicate of the DataType object.
        /// </summary>
        /// <returns> The newly created DataType object. </returns>
        public DataType Copy()
        {
            // This will perform a "deep" copy of the object if it's
            // in-memory.

            return
                new DataType(this);
        }


        /// <summary>
        /// Sets the properties of this data type to the data type object passes as parameter
        /// </summary>
        /// <param name="dataType">data type</param>
        public void Set(DataType dataType)
        {
            // Same field set as the copy constructor. Parent is shared by reference, so after this
            // call Equals against dataType is true when the code and format values match.
            Code = dataType.Code;
            Format = dataType.Format;
            FormatExt = dataType.FormatExt;
            Parent = dataType.Parent;
        }


        #endregion Constructors

        #region Public attribute accessors

        /// <summary>
        /// Returns the 16-bit code value associated with this DataType.
        /// </summary>
        public short Code
        {
            get
            {
                return
                    m_code;
            }
            set
            {
                m_code = value;
            }
        }

        /// <summary>
        /// Returns the 16-bit format value associated with this DataType.
        /// </summary>
        public short Format
        {
            get
            {
                return
                    m_format;
            }
            set
            {
                m_format = value;
            }
        }

        /// <summary>
        /// Indicates which format values are valid. Unless this value is
        /// higher than 0, format values other than 0 must not be used.
        /// </summary>
        public short FormatExt
        {
            get
            {
                return
                    m_formatExt;
            }
            set
            {
                m_formatExt = value;
            }
        }

        // A reference to the DataTypes collection that contains this
        // DataType. Used when creating an in-memory DataType object.
        internal DataTypes Parent
        {
            // Equals depends on this reference, so reassigning Parent changes equality with other
            // DataTypes.
            get
            {
                return
                    m_parent;
            }
            set
            {
                m_parent = value;
            }
        }
        #endregion Public attribute accessors

        #region Public methods

        /// <summary>
        /// Compares the DataType to another DataType and returns a value indicating
        /// whether they are the same type.
        /// </summary>
        /// <param name="other"> The DataType to compare this DataType to. </param>
        /// <returns> 0 if the two DataTypes are identical, 1 if
        /// the DataType is greater, and -1 if it is lesser. </returns>
        public int CompareTo(DataType other)
        {
            // The reference check comes first, so comparing an instance to itself returns 0
            // without reading any field.
            if (object.ReferenceEquals(this, other))
            {
                return 0;
            }
            // A null argument sorts before every instance.
            if (other == null)
            {
                return 1;
            }
            // Ordering is by runtime type name first, so instances of different subclasses never
            // interleave when sorted. The string comparison is culture-sensitive, not ordinal.
            if (GetType().Name.CompareTo(other.GetType().Name) < 0)
            {
                return -1;
            }
            if (GetType().Name.CompareTo(other.GetType().Name) > 0)
            {
                return 1;
            }
            // Within one type the order is Code, then Format, then FormatExt, all as signed 16-bit
            // values, so negative codes sort first.
            if (this.Code < other.Code)
            {
                return -1;
            }
            if (this.Code > other.Code)
            {
                return 1;
            }
            if (this.Format < other.Format)
            {
                return -1;
            }
            if (this.Format > other.Format)
            {
                return 1;
            }
            if (this.FormatExt < other.FormatExt)
            {
                return -1;
            }
            if (this.FormatExt > other.FormatExt)
            {
                return 1;
            }

            return 0;
        }
        #endregion Public methods

        #region Equality Comparer

        public override bool Equals(object obj)
        {
            // A null argument or an object of another class both yield false; a subclass instance
            // passes the cast and is compared on the same fields.
            DataType other = obj as DataType;

            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Parent is compared by reference, so two DataTypes with equal code and format values
            // but held by different collections are not equal. CompareTo ignores Parent, so a
            // CompareTo result of 0 does not imply Equals is true.
            return
                (
                (this.Code.Equals(other.Code)) &&
                (this.Format.Equals(other.Format)) &&
                (this.FormatExt.Equals(other.FormatExt)) &&
                (this.Parent == other.Parent)
                );
        }

        public override int GetHashCode()
        {
            // From the values Equals compares, so equal data types hash alike.
            return (this.Code << 16) ^ (this.Format << 8) ^ this.FormatExt;
        }
        #endregion

        #region Static methods
        internal static bool IsValidDataType(
            DataTypes DataTypesCollection,
            DataType dataTypeToCheck)
        {
            // A null collection yields false, so a data type is never valid against a missing
            // CanMake or CanShow list. dataTypeToCheck is dereferenced on the first iteration, so
            // it must not be null when the collection has items.
            if (DataTypesCollection != null)
            {
                foreach (DataType dataType in DataTypesCollection)
                {
                    if (dataType.Code == dataTypeToCheck.Code)
                    {
                        // The first entry whose Code matches decides the result, so later entries
                        // with the same Code are never consulted. FormatExt of 0 accepts any
                        // format. Bit 0x01 demands an exact Format match and bit 0x02 accepts any
                        // shared bit, and either bit passing is enough. For example, an entry with
                        // FormatExt 2 and Format 0x05 accepts 0x04 (0x05 & 0x04 = 4) but rejects
                        // 0x02 (0x05 & 0x02 = 0). An entry with FormatExt 1 and Format 3 accepts
                        // only 3.
                        return
                        dataType.FormatExt == 0 ||
                        (
                        (
                        ((dataType.FormatExt & 0x01) > 0) &&
                        dataType.Format == dataTypeToCheck.Format
                        )
                        ||
                        (
                        ((dataType.FormatExt & 0x02) > 0) &&
                        (dataType.Format & dataTypeToCheck.Format) > 0
                        )
                        );
                    }
                }
            }

            // Reached when the collection is null or no entry has a matching Code; an unknown code
            // is always invalid regardless of its format.
            return
                false;
        }

        #endregion Static methods
    }

    /// <summary>
    /// Represents DataType collections of various kinds
    /// </summary>
    public abstract class DataTypes :
        NoahCollectionClass<DataType>,
        IEnumerable<DataType>
    {
        #region Private member variables
        // A reference to the NoahModule object that uses this DataTypes
        // collection. This way the collection can always trace itself back.
        // Optional.
        private Object m_Parent;
        #endregion Private member variables

        #region Public methods
        /// <summary>
        /// Removes the item at the position denoted by index.
        /// </summary>
        /// <param name="index"></param>
        public void Remove(int index)
        {
            RemoveAt(index);
        }

        /// <summary>
        /// The number of items in the DataTypes collection.
        /// </summary>
        public override int Count
        {
            get
            {
                return base.Count;
            }
        }
        #endregion Public methods

        #region Public attribute accessors/modifiers

        /// <summary>
        /// Returns the Noah class that contains this collection.
        /// </summary>
        public Object Parent
        {
            get
            {
                return
                    m_Parent;
            }
            internal set
            {
                // Only this assembly attaches a collection to its owner; the owner is held as
                // object, so callers must cast it to the expected type.
                m_Parent = value;
            }
        }
        #endregion Public attribute accessors/modifiers

        /// <summary>
        /// Explicit interface implementation for IEnumerable.
        /// </summary>
        /// <returns>The IEnumerator for the collection.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return
                GetEnumerator();
        }
    }

    /// <summary>
    /// Represents an in-memory Noah FastView document with its associated
    /// information.
    /// </summary>
    public class FastView :
        NoahInformationHolder
    {
        #region Private member variables
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime m_CreateDate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime m_LastModifiedDate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FastViewDataFormat m_Format;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_Version;
        #endregion Private member variables

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] m_Data;

        /// <summary>
        /// The change marks of the public data.
        /// </summary>
        internal FastViewTable table = new FastViewTable();

        public FastView() { }

        // A FastView of an action, from the client's fast view.
        internal FastView(Action action, DataType dataType, Privevex.Noah.ClientIF.IFastView fastView, Root root)
        {
            if (fastView != null)
                m_Data = fastView.PublicContents;
        }

        // A copy of clone for the given action.
        internal FastView(FastView clone, Action action)
        {
            if (clone == null)
                return;
            m_CreateDate = clone.m_CreateDate;
            m_LastModifiedDate = clone.m_LastModifiedDate;
            m_Format = clone.m_Format;
            m_Version = clone.m_Version;
            m_Data = clone.m_Data;
        }

        #region Public attribute accessors/modifiers

        /// <summary>
        /// Create date of the FastView document. Noah only reads this one.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return
                    m_CreateDate;
            }
            set
            {
                m_CreateDate = value;
            }
        }

        /// <summary>
        /// Last modification date of the document. Noah only reads this one.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                return
                    m_LastModifiedDate;
            }
            set
            {
                m_LastModifiedDate = value;
            }
        }

        /// <summary>
        /// The format of the FastView document (text or image).
        /// </summary>
        public FastViewDataFormat Format
        {
            get
            {
                return m_Format;
            }
            set
            {
                m_Format = value;
            }
        }

        /// <summary>
        /// FastView document version number. Noah only reads this one.
        /// </summary>
        public int Version
        {
            get
            {
                return m_Version;
            }
            // Only code in this assembly can set the version, so clients read but never assign it.
            internal set
            {
                m_Version = value;
            }
        }

        public byte[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        #endregion Public attribute accessors/modifiers

        internal static FastViewDataFormat ConvertToBAPIDataFormat(
            Privevex.Noah.ClientIF.FastViewDataFormat ncDataFormat)
        {
            // The conversion is a plain numeric cast, so the two FastViewDataFormat enums must
            // keep identical underlying values. An unmatched value passes through unchanged
            // instead of failing.
            return (FastViewDataFormat)ncDataFormat;
        }

        internal static Privevex.Noah.ClientIF.FastViewDataFormat ConvertToNCDataFormat(
            FastViewDataFormat ncDataFormat)
        {
            // Same numeric cast in the other direction; the same value-for-value correspondence is
            // required.
            return (Privevex.Noah.ClientIF.FastViewDataFormat)ncDataFormat;
        }
    }

    /// <summary>
    /// Keeps the public XML read from a FastView, so the last one can be dropped again.
    /// </summary>
    internal class FastViewTable
    {
        private readonly List<byte[]> m_Changes = new List<byte[]>();

        internal byte[] getPublicXMLFromBytes(byte[] bytes)
        {
            m_Changes.Add(bytes);
            return bytes;
        }

        internal void _removeLastChange()
        {
            if (m_Changes.Count > 0)
                m_Changes.RemoveAt(m_Changes.Count - 1);
        }
    }

    /// <summary>
    /// Represents a manufacturer.
    /// </summary>
    public abstract class Manufacturer :
        NoahInformationHolder,
        IComparable<Manufacturer>
    {
        #region Private member variables
        private string m_Name;
        private short m_Code;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_Index;

        private int Id { get; set; }
        #endregion Private member variables

        #region Constructor part

        /// <summary>
        /// Create a new Manufacturer object.
        /// </summary>
        protected Manufacturer() {}

        /// <summary>
        /// Create a new Manufacturer object.
        /// </summary>
        /// <param name="code">The code number of the manufacturer.</param>
        /// <param name="name">The name of the manufacturer.</param>
        protected Manufacturer(
            short code,
            string name)
        {
            m_Code = code;
            m_Name = name;
        }

        protected Manufacturer(short code, string name, object parent)
            : this(code, name)
        {
            Parent = parent;
        }

        protected Manufacturer(short code)
        {
            m_Code = code;
        }
        #endregion Constructor part

        #region Public attribute accessors/modifiers

        /// <summary>
        /// Returns the Noah-defined code for the Manufacturer. Do NOT
        /// confuse this with the Manufacturer's own ID or internal specification
        /// for the Manufacturer.
        /// </summary>
        public short Code
        {
            get
            {
                return
                    m_Code;
            }
            // Code and Name can only be changed from this assembly; a subclass outside it must
            // supply them through the protected constructor.
            internal set
            {
                m_Code = value;
            }
        }

        /// <summary>
        /// Returns the name of the Manufacturer.
        /// </summary>
        public string Name
        {
            get
            {
                return
                    m_Name;
            }
            internal set
            {
                m_Name = value;
            }
        }

        #endregion Public attribute accessors/modifiers

        #region Public methods

        /// <summary>
        /// Compares the Manufacturer to another Manufacturer and returns a value
        /// indicating whether they are the same Manufacturer.
        /// </summary>
        /// <param name="other"> The Manufacturer to compare this Manufacturer to. </param>
        /// <returns> 0 if the two Manufacturers are identical, 1 if
        /// the Manufacturer is greater, and -1 if it is lesser. </returns>
        public int CompareTo(Manufacturer other)
        {
            if (object.ReferenceEquals(this, other))
            {
                return 0;
            }
            // A null argument sorts before every Manufacturer.
            if (other == null)
            {
                return 1;
            }
            // Manufacturers are ordered by runtime type name, then Code, then Name, so two
            // manufacturers with the same code but different names are still distinct.
            if (GetType().Name.CompareTo(other.GetType().Name) < 0)
            {
                return -1;
            }
            if (GetType().Name.CompareTo(other.GetType().Name) > 0)
            {
                return 1;
            }
            if (this.Code < other.Code)
            {
                return -1;
            }
            if (this.Code > other.Code)
            {
                return 1;
            }
            // string.Compare is culture-sensitive and sorts a null Name before any non-null name;
            // two null names compare equal.
            if (string.Compare(this.Name, other.Name) < 0)
            {
                return -1;
            }
            if (string.Compare(this.Name, other.Name) > 0)
            {
                return 1;
            }

            return 0;
        }
        #endregion Public methods
    }

    /// <summary>
    /// Represents a collection of manufacturers.
    /// </summary>
    public abstract class Manufacturers :
        NoahCollectionClass<Manufacturer>
    {
        #region Constructor part

        /// <summary>
        /// Create a new Manufacturers object.
        /// </summary>
        protected internal Manufacturers() {}
        #endregion Constructor part
    }

    /// <summary>
    /// Represents a Noah FastView MobileApp with its associated information. Starting with Noah 3.0, the MobileApps AcceptState is the only client-changeable attribute. The following statements are equivalent (excluding exception handling):
    /// </summary>
    /// <remarks> 
    /// <code>
    /// // in C#
    /// mobileApp.AcceptState = MobileApp.AcceptState.NDIF_MOBILEAPPACC_REJECTED;
    /// endpoint.SendMobileApp(mobileApp);
    /// 
    /// endpoint.SetMobileAppAcceptState(mobileApp, MobileApp.AcceptState.NDIF_MOBILEAPPACC_REJECTED);
    /// 
    /// // in Visual Basic
    /// mobileApp.AcceptState = MobileApp.AcceptState.NDIF_MOBILEAPPACC_REJECTED
    /// endpoint.SendMobileApp(mobileApp)
    /// 
    /// endpoint.SetMobileAppAcceptState(mobileApp, MobileApp.AcceptState.NDIF_MOBILEAPPACC_REJECTED)
    /// </code>
    /// </remarks>
    public class MobileApp :
        NoahInformationHolder
    {
        #region Private member variables
        /// <summary>
        /// ModuleID on this class reads and writes this field; the ID belongs to the app, not to a
        /// document module.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_MobileAppID;
        /// <summary>
        /// Never null after deserialization from document data (null check only for the benefit of .NET Remoting).
        /// </summary>
        public string Version;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_Name;
        /// <summary>
        /// Never null after deserialization from document data (null check only for the benefit of .NET Remoting).
        /// </summary>
        public Manufacturer Manufacturer;
        /// <summary>
        /// Never null after deserialization from document data (null check only for the benefit of .NET Remoting).
        /// </summary>
        public MobileAppType MobileAppType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Privevex.Noah.BusinessAPI.AcceptState m_AcceptState;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Privevex.Noah.BusinessAPI.AppDataRequirements m_ActiveRequirements;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Privevex.Noah.BusinessAPI.AppDataRequirements m_PendingRequirements;
        #endregion Private member variables

        #region Public attribute accessors/modifiers

        /// <summary>
        /// Represents the ID of a Mobile App, which is the unique identifier of a Mobile App. This identifier is assigned by Noah. You cannot create an in-memory MobileApp object with an ID that it assigns.
        /// </summary>
        public int ModuleID
        {
            get
            {
                return
                    m_MobileAppID;
            }
            // The ID can only be assigned inside this assembly, so a client-built MobileApp keeps
            // 0 until one is filled in here.
            internal set
            {
                m_MobileAppID = value;
            }
        }

        /// <summary>
        /// Represents the Name of a Mobile App.
        /// </summary>
        public string Name
        {
            get
            {
                return
                    m_Name;
            }
            internal set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// The AcceptState of the Mobile App. This attribute CAN be changed by the client.
        /// </summary>
        public Privevex.Noah.BusinessAPI.AcceptState AcceptState
        {
            get
            {
                return
                    m_AcceptState;
            }
            // The setter is internal, so a client changes the accept state through the endpoint
            // calls shown in the class remarks, not by assigning this property from outside the
            // assembly.
            internal set
            {
                m_AcceptState = value;
            }
        }

        /// <summary>
        /// The AppDataRequirements that the app is using (i.e. has downloaded, or received as pending).  This attribute CAN be changed by the client.
        /// These requirements will take effect the next time the app is sent down.
        /// </summary>
        public Privevex.Noah.BusinessAPI.AppDataRequirements ActiveRequirements
        {
            get
            {
                return m_ActiveRequirements;
            }
            // Assigning here changes only this in-memory object; the summary states the new
            // requirements apply the next time the app is sent.
            set
            {
                m_ActiveRequirements = value;
            }
        }

        /// <summary>
        /// The AppDataRequirements that are pending for the app.  This attribute is filled in by Noah, and cannot be changed by the client.
        /// </summary>
        public Privevex.Noah.BusinessAPI.AppDataRequirements PendingRequirements
        {
            get
            {
                return m_PendingRequirements;
            }
            // The setter is public even though the summary says clients cannot change this value,
            // so any value assigned here is local to the object.
            set
            {
                m_PendingRequirements = value;
            }
        }
        #endregion Public attribute accessors/modifiers
    }

    /// <summary>
    /// Represents MobileApps collections of various kinds.
    /// </summary>
    public abstract class MobileApps :
        NoahCollectionClass<Privevex.Noah.BusinessAPI.MobileApp>
    {
    }

    /// <summary>
    /// Represents a Noah Document Module with its associated information.
    /// Starting with Noah 3.0, the Module's Name and ModuleVersionNo are the only
    /// client-changeable attributes. The following statements are equivalent:
    /// </summary>
    /// <remarks>
    /// <code>
    /// .NET Example (C#):
    ///     module.Name = "Module name";
    ///     module.ModuleVersionNo = "3.0";
    ///     endpoint.RegisterModule(module);
    ///     
    ///     endpoint.SetModuleName(module, "Module name");
    ///     endpoint.SetModuleVersionNo(module, "3.0");
    ///     
    /// The .NET Remoting counterpart of the above (VB.NET):
    ///     module.Name = "Module name"
    ///     module.ModuleVersionNo = "3.0"
    ///     endpoint.RegisterModule(module)
    ///     
    ///     endpoint.SetModuleName(module, "Module name")
    ///     endpoint.SetModuleVersionNo(module, "3.0")
    /// </code>
    /// </remarks>
    public class Module :
        NoahInformationHolder,
        IComparable<Privevex.Noah.BusinessAPI.Module>
    {
        #region Private member variables
        private Modules m_SubModules;
        private DataTypes m_CanMake;
        private DataTypes m_CanShow;
        private ModuleCategory m_category;
        private string m_CLSID;
        private string m_IMCServer;
        private int m_ManufacturerModuleID;
        private int m_ModuleID;
        private string m_name;
        private Modules m_Parent;
        private string m_Path;
        private string m_ProgId;
        private Protocols m_Protocols;
        private bool m_Show;
        private Manufacturer m_Manufacturer;
        private short m_Code;
        private int m_Index;
        private string m_PrintHandler;
        private DateTime m_RegistrationDate;
        private string m_HelpPath;
        private string m_LogoDLLPath;
        private string m_ModuleVersionNo;
        private NoahVersionType m_VersionType;
        #endregion Private member variables

        #region Constructors

        /// <summary>
        /// Create a new Module object.
        /// </summary>
        public Module() {}

        internal Module(Module clone)
        {
            // Only these five fields carry over to the new Module. Data type lists, manufacturer,
            // category, paths, parent and sub-modules remain at their defaults on the copy.
            m_ManufacturerModuleID  =clone.m_ManufacturerModuleID;
            m_ModuleID= clone.m_ModuleID;
            m_name= clone.m_name;
            m_ProgId= clone.m_ProgId;
            m_Show= clone.m_Show;
        }
        #endregion Constructors

        #region Public methods

        /// <summary>
        /// This method will launch an IMC (Indeterminant Mode Client) for the module instance.
        /// </summary>
        /// <param name="pDispIMCClient">The IMC client object</param>
        public void LaunchIMC(object pDispIMCClient)
        {}

        /// <summary>
        /// This method will close an open IMC (Indeterminant Mode Client) for the module instance.
        /// </summary>
        public void CloseIMC()
        {}

        #endregion Public methods

        #region Public attribute accessors

        /// <summary>
        /// The DataTypes this Noah Module object can "make."
        /// </summary>
        public DataTypes CanMake
        {
            get
            {
                return m_CanMake;
            }
            set
            {
                m_CanMake = value;
            }
        }

        /// <summary>
        /// The DataTypes this Noah Module object can "show."
        /// </summary>
        public DataTypes CanShow
        {
            get
            {
                return m_CanShow;
            }
            set
            {
                m_CanShow = value;
            }
        }

        /// <summary>
        /// The ModuleCategory to which the Noah Document Module belongs.
        /// </summary>
        public ModuleCategory Category
        {
            get
            {
                return
                    m_category;
            }
            set
            {
                m_category = value;
            }
        }

        /// <summary>
        /// The CLSID for the Noah Document Module, if applicable.
        /// </summary>
        public string CLSID
        {
            get
            {
                return m_CLSID;
            }
            set
            {
                m_CLSID = value;
            }
        }

        /// <summary>
        /// The IMCServer indicating where the IMC (Indeterminant Mode Client) is for the Noah Document Module, if applicable.
        /// </summary>
        public string IMCServer
        {
            get
            {
                return m_IMCServer;
            }
            set
            {
                m_IMCServer = value;
            }
        }

        /// <summary>
        /// The ManufacturerModuleID denotes the manufacturer's description of the Noah Document Module. Do NOt confuse this value with the unique ModuleID which Noah assigns.
        /// </summary>
        public int ManufacturerModuleID
        {
            get
            {
                return
                    m_ManufacturerModuleID;
            }
            set
            {
                m_ManufacturerModuleID = value;
            }
        }

        /// <summary>
        /// Represents the ModuleID of a Noah document module, which is the unique identifier of a module. This identifier is assigned by Noah. You cannot create an in-memory Module object with a ModuleID that it assigns.
        /// </summary>
        public int ModuleID
        {
            get
            {
                return
                    m_ModuleID;
            }
            set
            {
                m_ModuleID = value;
            }
        }

        /// <summary>
        /// Represents the Name of a Noah document module.
        /// </summary>
        public string Name
        {
            get
            {
                return
                    m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// The NoahVersionType of Noah Modules (Document, Application, or Server Instance) is reserved for internal use and will be replaced with the
        /// ModuleClass.
        /// </summary>
        internal NoahVersionType NoahVersionType
        {
            get
            {
                return
                    m_VersionType;
            }
            // Internal, so only code in this assembly can read or set the version type.
            set
            {
                m_VersionType = value;
            }
        }

        /// <summary>
        /// In order to support the sub-module concept, this references the Noah Module object which "contains" this Module. Set to null if the Noah Module object is not a sub-module.
        /// </summary>
        public Modules Parent
        {
            get
            {
                return
                    m_Parent;
            }
            // A top-level module keeps null here; only a sub-module points to the collection that
            // holds it.
            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// The Path value of the Noah Document Module, if applicable.
        /// </summary>
        public string Path
        {
            get
            {
                return
                    m_Path;
            }
            set
            {
                m_Path = value;
            }
        }

        /// <summary>
        /// The ProgID of the Noah Document Module which can be referenced by the Noah Module's unique ID.
        /// </summary>
        public string ProgID
        {
            get
            {
                return
                    m_ProgId;
            }
            set
            {
                m_ProgId = value;
            }
        }

        /// <summary>
        /// The ModuleVersionNo of the Noah Document Module is a string of up to 20 characters used to indicate the manufacturer's version of the module.
        /// Unless you specify a ModuleVersionNo for a module, its version number does not display when module information is viewed by an operator.
        /// </summary>
        internal string ModuleVersionNo
        {
            get
            {
                return
                    m_ModuleVersionNo;
            }
            // Internal, so outside the assembly the version string is set only through the
            // endpoint calls shown in the class remarks.
            set
            {
                m_ModuleVersionNo = value;
            }
        }

        /// <summary>
        /// The Noah Document Module's Protocols defines which ways can be used to send a Document to another user's inbox.
        /// </summary>
        public Protocols Protocols
        {
            get
            {
                return
                    m_Protocols;
            }
            set
            {
                m_Protocols = value;
            }
        }

        /// <summary>
        /// This method fills in the list of subModules that the Module has, if it has any.
        /// </summary>
        private void PopulateSubModuleData() { }

        /// <summary>
        /// The subModule of the Module, if it has any.
        /// </summary>
        public Modules subModules
        {
            get
            {
                return
                    m_SubModules;
            }
            set
            {
                m_SubModules = value;
            }
        }

        /// <summary>
        /// Describes whether a Noah Document Module will show up in the Manufacturer Driven Indigo Operator Console choice list.
        /// </summary>
        public bool Show
        {
            get
            {
                return
                    m_Show;
            }
            set
            {
                m_Show = value;
            }
        }

        /// <summary>
        /// The manufacturer of the Noah Document Module.
        /// </summary>
        public Manufacturer Manufacturer
        {
            get
            {
                return
                    m_Manufacturer;
            }
            set
            {
                m_Manufacturer = value;
            }
        }

        /// <summary>
        /// The Noah code of the Noah Document Module which is a unique identifier of the Noah system assigned to the module.
        /// </summary>
        public short Code
        {
            get
            {
                return
                    m_Code;
            }
            // The setter accepts any 16-bit value, including negatives; no check against the
            // Noah-assigned code is made here.
            set
            {
                m_Code = value;
            }
        }

        /// <summary>
        /// The Index number is a number of the modules' priority order in the Document Module display order. This could be set using the BusinessAPI.Modules collection.
        /// The Index number is assigned within each "category" and is unique within each category. 
        /// </summary>
        public int Index
        {
            get
            {
                return
                    m_Index;
            }
            // No uniqueness check happens here; the per-category uniqueness described above
            // depends on whoever assigns the value.
            set
            {
                m_Index = value;
            }
        }

        /// <summary>
        /// The Print Handler value of the Noah Document Module. This value can be null.
        /// </summary>
        public string PrintHandler
        {
            get
            {
                return
                    m_PrintHandler;
            }
            set
            {
                m_PrintHandler = value;
            }
        }

        /// <summary>
        /// This field contains the registration date of the Module.
        /// </summary>
        public DateTime RegistrationDate
        {
            get
            {
                return
                    m_RegistrationDate;
            }
            set
            {
                m_RegistrationDate = value;
            }
        }

        /// <summary>
        /// The Help Path of the Noah Document Module. This value can be null.
        /// </summary>
        public string HelpPath
        {
            get
            {
                return
                    m_HelpPath;
            }
            set
            {
                m_HelpPath = value;
            }
        }

        /// <summary>
        /// The Noah Document Module's Logo DLL path. This value can be null.
        /// </summary>
        public string LogoDLLPath
        {
            get
            {
                return
                    m_LogoDLLPath;
            }
            set
            {
                m_LogoDLLPath = value;
            }
        }

        #endregion Public attribute accessors

        #region Public methods

        /// <summary>
        /// Compares the Module to another Module and returns a value indicating
        /// whether they are the same Module.
        /// </summary>
        /// <param name="other"> The Module to compare this Module to. </param>
        /// <returns> 0 if the two Modules are identical, 1 if
        /// the Module is greater, and -1 if it is lesser. </returns>
        public int CompareTo(Privevex.Noah.BusinessAPI.Module other)
        {
            // Every pair of Modules compares as equal, so sorting a Modules collection keeps no
            // particular order by content.
            return 0;
        }
        #endregion Public methods
    }

    /// <summary>
    /// Represents a module alias.
    /// </summary>
    public abstract class ModuleAlias :
        NoahInformationHolder,
        IComparable<ModuleAlias>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long m_ModuleID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long m_CanReplaceModuleID;

        protected ModuleAlias(long moduleID, long canReplaceModuleID)
        {
            m_ModuleID = moduleID;
            m_CanReplaceModuleID = canReplaceModuleID;
        }

        #region Public attribute accessors/modifiers

        /// <summary>
        /// The ID of the module to handle requests for CanReplaceModuleID.
        /// </summary>
        public long ModuleID
        {
            get
            {
                return
                    m_ModuleID;
            }
            set
            {
                m_ModuleID = value;
            }
        }

        /// <summary>
        /// The ID of module types that can be handled by ModuleID.
        /// </summary>
        public long CanReplaceModuleID
        {
            get
            {
                return
                    m_CanReplaceModuleID;
            }
            set
            {
                m_CanReplaceModuleID = value;
            }
        }
        #endregion Public attribute accessors/modifiers

        #region Public methods

        /// <summary>
        /// Compares the ModuleAlias to another ModuleAlias and returns a value
        /// indicating whether they are the same ModuleAlias.
        ///
        /// (The two ModuleAliases must be the same type.)
        /// </summary>
        /// <param name="obj"> The ModuleAlias to compare this to. </param>
        /// <returns> 0 if the two ModuleAliases are identical, 1 if
        /// the ModuleAlias is greater, and -1 if it is lesser. </returns>
        public int CompareTo(ModuleAlias obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return 0;
            }
            // A null argument sorts before every ModuleAlias.
            if (obj == null)
            {
                return 1;
            }
            // Aliases are ordered by runtime type name, then ModuleID, then CanReplaceModuleID, so
            // the pair of IDs fully identifies an alias within one type.
            if (GetType().Name.CompareTo(obj.GetType().Name) < 0)
            {
                return -1;
            }
            if (GetType().Name.CompareTo(obj.GetType().Name) > 0)
            {
                return 1;
            }
            // IDs are compared as 64-bit values, so no narrowing occurs even for IDs beyond the
            // int range used by Module.ModuleID.
            if (this.ModuleID < obj.ModuleID)
            {
                return -1;
            }
            if (this.ModuleID > obj.ModuleID)
            {
                return 1;
            }
            if (this.CanReplaceModuleID < obj.CanReplaceModuleID)
            {
                return -1;
            }
            if (this.CanReplaceModuleID > obj.CanReplaceModuleID)
            {
                return 1;
            }

            return 0;
        }
        #endregion Public methods

        #region Constructor part

        /// <summary>
        /// Create a new object.
        /// </summary>
        protected ModuleAlias() {}
        #endregion Constructor part
    }

    /// <summary>
    /// Represents a set of module aliases.
    /// </summary>
    public abstract class ModuleAliases :
        NoahCollectionClass<ModuleAlias>
    {
        #region Constructor part

        /// <summary>
        /// Create a new object.
        /// </summary>
        protected ModuleAliases() {}
        #endregion Constructor part
    }

    /// <summary>
    /// Represents a collection of module categories.
    /// </summary>
    public abstract class ModuleCategories :
        NoahCollectionClass<Privevex.Noah.BusinessAPI.ModuleCategory>,
        IEnumerable<Privevex.Noah.BusinessAPI.ModuleCategory>
    {
        /// <summary>
        /// Stays null unless assigned elsewhere; the constructor does not create the list.
        /// </summary>
        private List<ModuleCategory> innerList;
        #region Constructor part

        /// <summary>
        /// Create a new object.
        /// </summary>
        protected ModuleCategories() { }
        #endregion Constructor part

        #region Interface IEnumerable implementation

        /// <summary>
        /// Explicit interface implementation for IEnumerable.
        /// </summary>
        /// <returns>The IEnumerator for the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return
                null;
        }
        #endregion Interface IEnumerable implementation

    }

}
