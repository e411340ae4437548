namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Represents an active data processing agreement in a NOAH System. 
    /// </summary>
    public class DataProcessingAgreement
    {
        /// <summary>
        /// Gets the version number of the agreement.
        /// </summary>
        public int DocumentVersionNumber
        {
            // Every setter is public, even though the summaries say only "Gets", so callers can
            // change values after construction.
            get;
            set;
        }
        /// <summary>
        /// Gets the country LCID for the document.
        /// </summary>
        public int CountryLCID
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the language LCID for the document.
        /// </summary>
        public int LanguageLCID
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the data processing agreement document.
        /// </summary>
        public byte[] Document
        {
            // The array is stored as given with no copy. Changes made through the caller's
            // reference show up here, and null is accepted.
            get;
            set;
        }
        /// <summary>
        /// Gets the title to sign with.
        /// </summary>
        public string Title
        {
            // Title, Name, Company and Email are the signer's details, and none of them is checked
            // for null or empty.
            get;
            set;
        }
        /// <summary>
        /// Gets the Name to sign with.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the Company.
        /// </summary>
        public string Company
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the Email.
        /// </summary>
        public string Email
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataProcessingAgreement"/> class and populates all properties.
        /// </summary>
        internal DataProcessingAgreement()
        {
        }

        /// <summary>
        /// The manufacturer whose agreement this is, and whether it has been accepted.
        /// </summary>
        public int ManufacturerID { get; set; }
        public string ManufacturerName { get; set; }
        public string Agreement { get; set; }
        public bool Accepted { get; set; }

        internal DataProcessingAgreement(int documentVersionNumber, int countrylcid, int languageLcid, byte[] document, string title, string name, string company, string email)
        {
            // Arguments are assigned in constructor order. The country LCID comes before the
            // language LCID, and swapping the two ints compiles without error.
            this.DocumentVersionNumber = documentVersionNumber;
            this.CountryLCID = countrylcid;
            this.LanguageLCID = languageLcid;
            // No length or null check is made on the document bytes.
            this.Document = document;
            this.Title = title;
            this.Name = name;
            this.Company = company;
            this.Email = email;
        }
    }
}
