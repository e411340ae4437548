using System;


namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Defines the Accessibilities for the current application. The application must assign values to these objects defining the requirements and capabilities that the application has.
    /// </summary>
    public class AppDataRequirements
    {
        #region member variables
        /// <summary>
        /// Holds the version, data types, messaging targets and patient-data access that an
        /// application declares.
        /// </summary>
        private string m_Version;
        /// <summary>
        /// The code arrays start as null, not empty, and stay null until the application assigns
        /// them, so readers have to handle null.
        /// </summary>
        private int[] m_ReadDataTypeCodes;
        private int[] m_WriteDataTypeCodes;
        private int[] m_MessageDataTypeCodes;
        private int[] m_MessageManufacturers;
        private int[] m_MessageTypes;
        private AppAccessLevel m_ReadPatientData;
        private bool m_WritePatientData;
        private bool m_MessagePatientData;
        #endregion

        #region CTOR
        /// <summary>
        /// Write and message access to patient data start as true, so an application has to set
        /// them to false to decline them. Read access starts at the enum's default value.
        /// </summary>
        public AppDataRequirements()
        {
            m_WritePatientData = true;
            m_MessagePatientData = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The Version of NOAH to which this application has been developed for and supports. This value must be set by the application itself
        /// </summary>
        public string Version { get { return m_Version; } set { m_Version = value; } }
        /// <summary>
        /// A list of Data Types which this application is able to read. This value must be set by the application itself
        /// </summary>
        public int[] ReadDataTypeCodes { get { return m_ReadDataTypeCodes; } set { m_ReadDataTypeCodes = value; } }
        /// <summary>
        /// A list of Data Types which this application is able to write. This value must be set by the application itself
        /// </summary>
        public int[] WriteDataTypeCodes { get { return m_WriteDataTypeCodes; } set { m_WriteDataTypeCodes = value; } }
        /// <summary>
        /// A list of Data Types to which this application is able to send messages and/or to whom these messages can be directed. This value must be set by the application itself
        /// </summary>
        public int[] MessageDataTypeCodes { get { return m_MessageDataTypeCodes; } set { m_MessageDataTypeCodes = value; } }
        /// <summary>
        /// A list of manufacturers to whom this application can publish messages. This value must be set by the application itself
        /// </summary>
        public int[] MessageManufacturers { get { return m_MessageManufacturers; } set { m_MessageManufacturers = value; } }
        /// <summary>
        /// A list of Message Types/Topics which this application can publish. This value must be set by the application itself
        /// </summary>
        public int[] MessageTypes { get { return m_MessageTypes; } set { m_MessageTypes = value; } }

        /// <summary>
        /// A list of requested permissions for Reading Current Patient information from the framework. This value must be set by the application itself
        /// </summary>
        public AppAccessLevel ReadPatientData { get { return m_ReadPatientData; } set { m_ReadPatientData = value; } }
        /// <summary>
        /// A list of requested permissions for Writing Current Patient Information to the framework. This value must be set by the application itself
        /// </summary>
        public bool WritePatientData { get { return m_WritePatientData; } set { m_WritePatientData = value; } }
        /// <summary>
        /// A list of requested permissions for Messaging Current Patient Information to the framework. This value must be set by the application itself
        /// </summary>
        public bool MessagePatientData { get { return m_MessagePatientData; } set { m_MessagePatientData = value; } }
        #endregion
    }
}
