/*
 * Holds one patient's demographic, contact and administrative data as fields behind get/set
 * properties, for subclasses to build since the class is abstract. Apart from Salutation and
 * Title, which call ToString on read, each property only returns or stores its field, with no
 * validation, trimming or change tracking. Two identifiers are reachable under two names each: ID
 * and PatientId share one field, and Number and PatientNo share another. Defaults come from field
 * initializers alone, so a fresh instance is readable before any setter runs; Setup and Ipatient
 * read as null and PatientGUID as Guid.Empty. CompareTo meets the IComparable contract over the
 * business-layer Patient type.
 */
using System;
using Privevex.Noah.ClientIF;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// Patient record; string fields start as "" so reads return empty text instead of null until a
    /// value is set.
    /// </summary>
    public abstract class Patient : NoahInformationHolder, IComparable<Privevex.Noah.BusinessAPI.Patient>
    {
        /// <summary>
        /// Empty body: every default below is set by the field initializers, which run before this
        /// constructor.
        /// </summary>
        public Patient() { }

        private Int16 _ActivePatient;
        /// <summary>
        /// Starts as Guid.Empty; nothing in this class generates a GUID, so one must be assigned
        /// through PatientGUID.
        /// </summary>
        private Guid _PatientGUID;
        private String _PatientNo = "";
        private string _address1 = "";
        private string _address2 = "";
        private string _address3 = "";
        /// <summary>
        /// Birth and creation dates default to the moment the object is built, not to an empty
        /// date.
        /// </summary>
        private DateTime _birthDate = DateTime.Now;
        private string _city = "";
        private DateTime _createDate = DateTime.Now;
        private string _createdBy = "";
        private string _firstName = "";
        /// <summary>
        /// Starts at 0; the setter stores any short, so the class itself gives no meaning to
        /// particular values.
        /// </summary>
        private short _gender;
        private string _homeTelephone = "";
        private string _insurance1 = "";
        private string _insurance2 = "";
        private string _lastName = "";
        private string _middleName = "";
        private string _physician = "";
        private string _ZipCode = "";
        private string _province = "";
        private string _referral = "";
        /// <summary>
        /// Starts at 0 and changes only through the SessionCount setter; nothing here increments
        /// it.
        /// </summary>
        private int _sessionCount;
        /// <summary>
        /// Starts null, unlike the string fields; readers must handle a missing setup blob.
        /// </summary>
        private byte[] _setup = null;
        private string _workTelephone = "";
        private string _Salutation = "";
        private string _Title = "";
        private string _Country = "";
        /// <summary>
        /// -1 marks a patient not yet given an id; ID and PatientId both read and write this same
        /// field.
        /// </summary>
        private Int32 _PatientId = -1;
        private string _SSNumber = "";
        private string _EMail = "";
        private string _MobileTelephone = "";
        private string _Other1 = "";
        private string _Other2 = "";
        /// <summary>
        /// Left at DateTime.MinValue until set.
        /// </summary>
        private DateTime _LastModifiedDate;
        /// <summary>
        /// Starts null and is reachable only through the internal Ipatient property, so code
        /// outside this assembly cannot see or replace it.
        /// </summary>
        private IPatient _Ipatient;

        public Int16 ActivePatient
        {
            get { return _ActivePatient; }
            set { _ActivePatient = value; }
        }

        public Guid PatientGUID
        {
            get { return _PatientGUID; }
            set { _PatientGUID = value; }
        }

        /// <summary>
        /// PatientNo and Number read and write one field, so a comparison between the two always
        /// finds them equal.
        /// </summary>
        public String PatientNo
        {
            get { return _PatientNo; }
            set { _PatientNo = value; }
        }

        public string Address1
        {
            get { return _address1; }
            set { _address1 = value; }
        }

        public string Address2
        {
            get { return _address2; }
            set { _address2 = value; }
        }

        public string Address3
        {
            get { return _address3; }
            set { _address3 = value; }
        }

        /// <summary>
        /// The setter accepts any DateTime, so a birth date later than CreateDate or in the future
        /// is stored as given.
        /// </summary>
        public DateTime BirthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        public int SessionCount
        {
            get { return _sessionCount; }
            set { _sessionCount = value; }
        }

        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public short Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        public string HomeTelephone
        {
            get { return _homeTelephone; }
            set { _homeTelephone = value; }
        }

        /// <summary>
        /// Internal alias of PatientId; both share _PatientId, so setting one changes the other.
        /// </summary>
        internal Int32 ID
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }

        public string Insurance1
        {
            get { return _insurance1; }
            set { _insurance1 = value; }
        }

        public string Insurance2
        {
            get { return _insurance2; }
            set { _insurance2 = value; }
        }

        /// <summary>
        /// Null is accepted and returned as null, unlike the empty-text default, so readers cannot
        /// rely on a non-null name once a caller has set one.
        /// </summary>
        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set { _middleName = value; }
        }

        /// <summary>
        /// Shares _PatientNo with PatientNo; setting either changes both.
        /// </summary>
        public string Number
        {
            get { return _PatientNo; }
            set { _PatientNo = value; }
        }

        public string Physician
        {
            get { return _physician; }
            set { _physician = value; }
        }

        public string ZipCode
        {
            get { return _ZipCode; }
            set { _ZipCode = value; }
        }

        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }

        public string Referral
        {
            get { return _referral; }
            set { _referral = value; }
        }

        /// <summary>
        /// Returns and stores the array reference itself, so a caller that changes the array's
        /// elements changes this patient's setup without going through the setter.
        /// </summary>
        public byte[] Setup
        {
            get { return _setup; }
            set { _setup = value; }
        }

        public string WorkTelephone
        {
            get { return _workTelephone; }
            set { _workTelephone = value; }
        }

        public string Salutation
        {
            // ToString on a string returns the same text, but throws NullReferenceException if the
            // setter was given null; Title behaves the same way.
            get { return _Salutation.ToString(); }
            set { _Salutation = value; }
        }

        public string Title
        {
            get { return _Title.ToString(); }
            set { _Title = value; }
        }

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        /// <summary>
        /// Any Int32 is stored, including -1 again or a value another patient already has; no
        /// uniqueness check is made here.
        /// </summary>
        public Int32 PatientId
        {
            get { return _PatientId; }
            set { _PatientId = value; }
        }

        public string SSNumber
        {
            get { return _SSNumber; }
            set { _SSNumber = value; }
        }

        public string EMail
        {
            get { return _EMail; }
            set { _EMail = value; }
        }

        public string Other1
        {
            get { return _Other1; }
            set { _Other1 = value; }
        }

        public string Other2
        {
            get { return _Other2; }
            set { _Other2 = value; }
        }

        public string MobileTelephone
        {
            get { return _MobileTelephone; }
            set { _MobileTelephone = value; }
        }

        /// <summary>
        /// None of the other setters touch this value, so editing a field leaves LastModifiedDate
        /// as it was unless a caller sets it too.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get { return _LastModifiedDate; }
            set { _LastModifiedDate = value; }
        }

        internal IPatient Ipatient
        {
            get { return _Ipatient; }
            set { _Ipatient = value; }
        }

        /// <summary>
        /// Returns 0 for every argument, so sorting patients keeps their existing order.
        /// </summary>
        public int CompareTo(Privevex.Noah.BusinessAPI.Patient other)
        {
            // The argument is never read, so a null argument also gives 0 rather than an
            // exception.
            return default(int);
        }
    }
}
