// Stand-in for the Noah 4 server SDK's NoahDataObjects: the data objects and notifications a
// database layer exchanges with the Noah server, with the members AccesDB and IxdaviaMDB use.
using System;

namespace NoahDataObjects
{
    [Serializable]
    public class Patient
    {
        public int ID { get; set; }
        public string PatientNo { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public short Gender { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreatedBy { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Zip { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string EMail { get; set; }
        public string Insurance1 { get; set; }
        public string Insurance2 { get; set; }
        public string Physician { get; set; }
        public string Referral { get; set; }
        public short SessionCount { get; set; }
        public int ActivePatient { get; set; }
    }

    [Serializable]
    public class Session
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public DateTime CreateDate { get; set; }
        public int ActionCount { get; set; }
    }

    [Serializable]
    public class Action
    {
        public int ID { get; set; }
        public int SessionID { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int UserID { get; set; }
        public string UserInitials { get; set; }
        public int ModuleID { get; set; }
        public short DeviceType { get; set; }
        public short DataTypeCode { get; set; }
        public short DataFmtStd { get; set; }
        public short DataFmtExt { get; set; }
        public string Description { get; set; }
        public bool Removed { get; set; }
        public bool Hidden { get; set; }
        public DateTime ActionGroup { get; set; }
    }

    [Serializable]
    public class User
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string UserInitials { get; set; }
        public DateTime CreateDate { get; set; }
    }

    [Serializable]
    public class PatientSetup
    {
        public int PatientId { get; set; }
        public int ModuleId { get; set; }
        public byte[] Setup { get; set; }
    }

    [Serializable]
    public class ManufacturerSetup
    {
        public int ManufacturerID { get; set; }
        public string Key { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>What a database layer hands back to the Noah server, and whom the server passes it on to.</summary>
    [Serializable]
    public class DatabaseNotification
    {
        public enum SendOptions
        {
            SendToNone,
            SendToSelfOnly
        }

        public SendOptions SendTo { get; set; }
        public object NotificationData { get; set; }
    }

    public delegate void DatabaselayerNotification(DatabaseNotification notification);

    public enum Noah4DbNotificationTypeEnum
    {
        PatientModified
    }

    [Serializable]
    public class Noah4DbNotification
    {
        public Noah4DbNotificationTypeEnum NotificationType { get; set; }
        public int UserID { get; set; }
        public int PatientID { get; set; }
        public int SessionID { get; set; }
        public int ActionID { get; set; }
    }
}
