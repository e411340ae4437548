namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Information about an NOAH PC client which is currently connected to the NOAH System.
    /// </summary>
    public class ConnectedPcClientInfo
    {
        /// <summary>
        /// Gets the name of the computer.
        /// </summary>
        public string ComputerName
        {
            // All setters here are public, so nothing keeps the values consistent with the running
            // client.
            get;
            set;
        }
        /// <summary>
        /// Gets the IP address of the computer.
        /// </summary>
        public string IpAddress
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the process ID of the NOAH PC client.
        /// </summary>
        public int ProcessId
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the process's currently open patient ID or 0 if no open patient.
        /// </summary>
        public int PatientId
        {
            // A value of 0 stands for no open patient, so 0 must not be used as a real patient ID.
            get;
            set;
        }
    }
}
