/*
 * Plain data classes for licence information: a Customer, a CompanyLicense with its details and a
 * map of versions, and LicenseInfo with days left, type, serial number, holder and flags. The
 * business API fills values through internal setters, so no property in this file can be assigned
 * from outside the assembly. CompanyLicense's Versions dictionary is made empty by its constructor
 * and changes only through its contents, because the property is private to set.
 */
using System;
using System.Xml.Serialization;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The customer a company licence is issued to.
    /// </summary>
    public class Customer
    {
        public Customer(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// The licence of the company running Noah, as the Noah client reports it.
    /// </summary>
    public class CompanyLicense
    {
        public int ID { get; internal set; }
        public Core.Licensing.NoahLicenseType Type { get; internal set; }
        public Core.Licensing.LevelOfNoah Level { get; internal set; }
        /// <summary>
        /// For each LevelOfNoah, a list of version strings; the constructor makes it empty, so it
        /// is not null.
        /// </summary>
        public System.Collections.Generic.Dictionary<Core.Licensing.LevelOfNoah, System.Collections.Generic.List<string>> Versions { get; private set; }
        public string PatientNumberFormat { get; internal set; }
        public int InstanceIDLevel { get; internal set; }
        public string Name { get; internal set; }
        public string Address1 { get; internal set; }
        public string Address2 { get; internal set; }
        public string ProvinceCountry { get; internal set; }
        public string PeronalNumber1 { get; internal set; }
        public string PeronalNumber2 { get; internal set; }
        public string PeronalNumberXT { get; internal set; }
        public string Email { get; internal set; }
        public string Fax { get; internal set; }
        public string Region { get; internal set; }
        public Core.Licensing.SupportedLanguage Language { get; internal set; }
        public bool Released { get; internal set; }
        public Customer Customer { get; internal set; }

        public CompanyLicense()
        {
            Versions = new System.Collections.Generic.Dictionary<Core.Licensing.LevelOfNoah, System.Collections.Generic.List<string>>();
        }
    }

    public class LicenseInfo
    {
        /// <summary>
        /// Names ending in 3 take 0 to 7 and those ending in 4 take 10 to 17, in the same order, so
        /// NoahSystem3 is 1 and NoahSystem4 is 11. The values are short, like LicenseType, and -1
        /// is undefined.
        /// </summary>
        public enum NoahLicenseType : short
        {
            undefined = -1,
            Demo3 = 0,
            NoahSystem3 = 1,
            NoahEngine3 = 2,
            Research3 = 3,
            Sales3 = 4,
            Developer3 = 5,
            NoahSystemENT3 = 6,
            NoahEngineENT3 = 7,
            Demo4 = 10,
            NoahSystem4 = 11,
            NoahEngine4 = 12,
            Research4 = 13,
            Sales4 = 14,
            Developer4 = 15,
            NoahSystemENT4 = 16,
            NoahEngineENT4 = 17,
            NoahSystemLocalLock = 18
        }

        public int DaysLeft { get; internal set; }
        /// <summary>
        /// Raw licence type number, the same width as NoahLicenseType's values.
        /// </summary>
        public short LicenseType { get; internal set; }
        public string SerialNumber { get; internal set; }
        public string FirstName { get; internal set; }
        public string LastName { get; internal set; }
        public string Company { get; internal set; }
        public NoahLicenseType LicenseTypeAsEnum { get; }
        public bool Blacklisted { get; internal set; }
        public bool Suspicious { get; internal set; }
        public DateTime? SuspiciousExpireDate { internal set; get; }

        public LicenseInfo(int daysLeft, short licenceType, string serialNumber, string firstName, string lastName, string company, bool blacklisted)
        { }

        /// <summary>
        /// Leaves every property at its default for the business API to set through the internal
        /// setters.
        /// </summary>
        internal LicenseInfo()
        { }

        /// <summary>
        /// The company licence the Noah client reports.
        /// </summary>
        public CompanyLicense CompanyLicense { get; internal set; }

        public LicenseInfo(int daysLeft, short licenceType, string serialNumber, string firstName, string lastName, string company, bool blacklisted, bool suspicious, DateTime? suspiciousExpireDate)
        { }
    }
}
