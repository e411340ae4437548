using System;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Privevex;
using Privevex.Noah;
using NOAHIF = Privevex.Noah.ClientIF;

namespace Privevex.Noah.Common
{
    /// <summary>
    /// This class represents the client where a session belongs to.
    /// </summary>
    public class Client : NoahObjectBase, IChain, IComparable<Common.Client>
    {
        #region Private Member
        /// <summary>Global instance pointer to the root node.</summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed")]
        private Root _root;
        /// <summary>
        /// Not assigned by any constructor, so it stays Guid.Empty.
        /// </summary>
        private Guid _guid;

        /// <summary>InstanceID</summary>
        private int _InstanceID;

        /// <summary>NOAH PatientReference</summary>
        internal NOAHIF.IPatient noahPatientReference;

        /// <summary>Property Cache</summary>
        private Dictionary<string, bool> _propertyCached;

        /// <summary>Address1</summary>
        private string _address1;

        /// <summary>Address2</summary>
        private string _address2;

        /// <summary>BirthDate</summary>
        private DateTime _birthDate;

        /// <summary>City</summary>
        private string _city;

        /// <summary>CreateDate</summary>
        private DateTime _createDate;

        /// <summary>CreatedBy</summary>
        private string _createdBy;

        /// <summary>FirstName</summary>
        private string _firstName;

        /// <summary>Gender</summary>
        private short _gender;

        /// <summary>HomeTelephone</summary>
        private string _homeTelephone;

        /// <summary>Insurance1</summary>
        private string _insurance1;

        /// <summary>Insurance2</summary>
        private string _insurance2;

        /// <summary>LastName</summary>
        private string _lastName;

        /// <summary>MiddleName</summary>
        private string _middleName;

        /// <summary>Number</summary>
        private string _number;

        /// <summary>Physician</summary>
        private string _physician;

        /// <summary>PostalCode</summary>
        private string _postalCode;

        /// <summary>Province</summary>
        private string _province;

        /// <summary>Referral</summary>
        private string _referral;

        /// <summary>WorkTelephone</summary>
        private string _workTelephone;
        #endregion

        internal Sessions _sessions;
        /// <summary>
        /// Stored by reference; callers holding the array can change the client's setup data.
        /// </summary>
        private byte[] _setup;

        public Client()
        {
        }

        #region GetRoot Object
        /// <summary>
        /// Always returns null; use the Root property for the stored root.
        /// </summary>
        internal Root GetRoot()
        {
            return null;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Reference to the patient object of the client interface; unset after construction.
        /// </summary>
        internal NOAHIF.IPatient NoahPatientReference
        {
            get
            {
                return this.noahPatientReference;
            }
            set
            {
                this.noahPatientReference = value;
            }
        }

        /// <summary>
        /// Arguments are ignored; the instance ID, root and patient reference are left unset.
        /// </summary>
        internal Client(int InstanceID, Root root, NOAHIF.IPatient patient)
        {
        }

        /// <summary>
        /// Creates an new Client object from an existing Client object as a clone.
        /// </summary>
        internal Client(Client clone)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Root object.
        /// </summary>
        internal Root Root
        {
            get
            {
                return _root;
            }

            set
            {
                this._root = value;
            }
        }

        /// <summary>
        /// Gets the client Address1.
        /// </summary>
        public string Address1
        {
            get { return this._address1; }
            internal set { this._address1 = value; }
        }

        /// <summary>
        /// Gets the client Address2.
        /// </summary>
        public string Address2
        {
            get { return this._address2; }
            internal set { this._address2 = value; }
        }

        /// <summary>
        /// Gets the client BirthDate.
        /// </summary>
        public DateTime BirthDate
        {
            get { return this._birthDate; }
            internal set { this._birthDate = value; }
        }

        /// <summary>
        /// Gets the client City.
        /// </summary>
        public string City
        {
            get { return this._city; }
            internal set { this._city = value; }
        }

        /// <summary>
        /// Gets the client CreateDate .
        /// </summary>
        public DateTime CreateDate
        {
            get { return this._createDate; }
            internal set { this._createDate = value; }
        }

        /// <summary>
        /// Gets the client CreatedBy.
        /// </summary>
        public string CreatedBy
        {
            get { return this._createdBy; }
            internal set { this._createdBy = value; }
        }

        /// <summary>
        /// Gets the client FirstName.
        /// </summary>
        public string FirstName
        {
            get { return this._firstName; }
            internal set { this._firstName = value; }
        }

        /// <summary>
        /// Gets the client Gender.
        /// </summary>
        public short Gender
        {
            get { return this._gender; }
            internal set { this._gender = value; }
        }

        /// <summary>
        /// Gets the client HomeTelephone.
        /// </summary>
        public string HomeTelephone
        {
            get { return this._homeTelephone; }
            internal set { this._homeTelephone = value; }
        }

        /// <summary>
        /// Gets the client Insurance1.
        /// </summary>
        public string Insurance1
        {
            get { return this._insurance1; }
            internal set { this._insurance1 = value; }
        }

        /// <summary>
        /// Gets the client Insurance2.
        /// </summary>
        public string Insurance2
        {
            get { return this._insurance2; }
            internal set { this._insurance2 = value; }
        }

        /// <summary>
        /// Gets the client LastName.
        /// </summary>
        public string LastName
        {
            get { return this._lastName; }
            internal set { this._lastName = value; }
        }

        /// <summary>
        /// Gets the client MiddleName.
        /// </summary>
        public string MiddleName
        {
            get { return this._middleName; }
            internal set { this._middleName = value; }
        }

        /// <summary>
        /// Gets the client Number.
        /// </summary>
        public string Number
        {
            get { return this._number; }
            internal set { this._number = value; }
        }

        /// <summary>
        /// Gets the client Physician.
        /// </summary>
        public string Physician
        {
            get { return this._physician; }
            internal set { this._physician = value; }

        }

        /// <summary>
        /// Gets the client PostalCode.
        /// </summary>
        public string PostalCode
        {
            get { return this._postalCode; }
            internal set { this._postalCode = value; }
        }

        /// <summary>
        /// Gets the client Province.
        /// </summary>
        public string Province
        {
            get { return this._province; }
            internal set { this._province = value; }
        }

        /// <summary>
        /// Gets the client Referral.
        /// </summary>
        public string Referral
        {
            get { return this._referral; }
            internal set { this._referral = value; }
        }

        /// <summary>
        /// Gets the client Sessions.
        /// </summary>
        public virtual Sessions Sessions
        {
            get { return this._sessions; }
            // Publicly settable, unlike the personal details which are set only inside the
            // assembly.
            set { this._sessions = value; }
        }

        /// <summary>
        /// Gets the client Setup.
        /// </summary>
        public byte[] Setup
        {

            get { return this._setup; }
            set { this._setup = value; }
        }

        /// <summary>
        /// Gets the client WorkTelephone.
        /// </summary>
        public string WorkTelephone
        {
            get { return this._workTelephone; }
            internal set { this._workTelephone = value; }
        }

        #endregion

        #region Public Methods

		/// <summary>
		/// Ordering is by first name only; clients with equal first names compare as equal. A null
		/// FirstName sorts first.
		/// </summary>
		public int CompareTo(Client other)
        {
            return string.Compare(this.FirstName, other.FirstName);
        }

		/// <summary>
		/// Handle incoming events for the patientcontext 
		/// </summary>
		/// <param name="args">The <see cref="Privevex.Noah.ClientIF.INCEventArgs"/> instance containing the event data.</param>
		public bool HandleRequest(NOAHIF.INCEventArgs args)
        {
            // Always reports the event as not handled, so a collection of clients never claims an
            // event through this method.
            return false;
        }
        #endregion
    }
}
